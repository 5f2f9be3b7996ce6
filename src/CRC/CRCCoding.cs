namespace XmasCE.CRC
{
    /// <summary>
    /// CRC编码方式
    /// </summary>
    public enum CRCCoding
    {
        /// <summary>
        /// 反转的CRC-16：多项式0xA001（0x8005反转），初值0xFFFF，无结果异或
        /// </summary>
        Reversed
    }
}
