/*
 * Computes a 16-bit CRC over a byte range. It is bit-reflected, with polynomial 0xA001, start
 * value 0xFFFF and no final XOR, and it is used to seal and check Loader V2 telegrams.
 */
namespace XmasCE.CRC
{
    /// <summary>
    /// CRC计算
    /// </summary>
    public class CRCEntity
    {
        #region 构造
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="coding">编码方式，目前只有 Reversed 一种</param>
        public CRCEntity(CRCCoding coding)
        {
        }
        #endregion

        #region 计算
        /// <summary>
        /// 计算CRC
        /// </summary>
        public int Sum(byte[] data, int offset, int count)
        {
            int crc = 0xFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    // Shift right one bit and fold in 0xA001 whenever the bit shifted out was 1;
                    // the value never exceeds 0xFFFF, and an empty range returns 0xFFFF.
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
            }
            return crc;
        }
        #endregion
    }
}
