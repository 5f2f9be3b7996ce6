/*
 * Converts between integers and 2- or 4-byte arrays in either byte order; the telegram code always
 * asks for big-endian, most significant byte first.
 */
namespace XmasCE.Conversion
{
    /// <summary>
    /// 字节序转换
    /// </summary>
    /// <remarks>isLittleEndian 为 false 时高字节在前。</remarks>
    public static class IBitConverter
    {
        #region 转换为字节
        /// <summary>
        /// 32位整数转字节
        /// </summary>
        public static byte[] GetBytes(int value, bool isLittleEndian)
        {
            byte[] bytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                // Byte i of the value is bits 8i to 8i+7, and big-endian mirrors the index, so
                // 0x08008401 gives 08 00 84 01.
                bytes[isLittleEndian ? i : 3 - i] = (byte)(value >> (8 * i));
            }
            return bytes;
        }
        #endregion

        #region 从字节转换
        /// <summary>
        /// 字节转16位整数
        /// </summary>
        public static short ToInt16(byte[] value, int startIndex, bool isLittleEndian)
        {
            // Reinterprets the 16 bits as signed, so bytes FF 12 read big-endian give 0xFF12,
            // which is -238.
            return (short)ToUInt16(value, startIndex, isLittleEndian);
        }

        /// <summary>
        /// 字节转16位无符号整数
        /// </summary>
        public static ushort ToUInt16(byte[] value, int startIndex, bool isLittleEndian)
        {
            return (ushort)ToNumber(value, startIndex, 2, isLittleEndian);
        }

        /// <summary>
        /// 字节转32位整数
        /// </summary>
        public static int ToInt32(byte[] value, int startIndex, bool isLittleEndian)
        {
            return (int)ToNumber(value, startIndex, 4, isLittleEndian);
        }

        /// <summary>
        /// 按字节序拼出数值
        /// </summary>
        private static uint ToNumber(byte[] value, int startIndex, int count, bool isLittleEndian)
        {
            uint number = 0;
            for (int i = 0; i < count; i++)
            {
                // Byte i of the result comes from startIndex + i for little-endian, or from the
                // mirrored position for big-endian; startIndex + count must stay within the array.
                number |= (uint)value[startIndex + (isLittleEndian ? i : count - 1 - i)] << (8 * i);
            }
            return number;
        }
        #endregion
    }
}
