/*
 * Builds one Loader V2 request frame: the fixed 0xAA 0x55 header, then source, destination and
 * function code, a 2-byte big-endian data length, the data, and a 2-byte big-endian CRC.
 * SerialPortClient parses the same layout back into responses.
 */
using System.Collections.Generic;
using System.Linq;
using XmasCE.Conversion;
using XmasCE.CRC;

namespace BootloaderV2Test
{
    /// <summary>
    /// Loader V2 请求报文
    /// </summary>
    /// <remarks>
    /// 0xAA 0x55 | 源地址 | 目标地址 | 功能码 | 数据长度(2字节) | 数据 | CRC(2字节)，数值高字节在前，
    /// CRC 从源地址算到最后一个数据字节。
    /// </remarks>
    public class SELVENOLoaderV2Request
    {
        #region 成员变量
        private byte _Source;
        private byte _Destination;
        private byte _FunctionCode;
        private byte[] _Data;

        /// <summary>
        /// 从设备功能码（转发时使用）
        /// </summary>
        public byte SlaveDeviceFunctionCode { get; set; }
        #endregion

        #region 构造
        public SELVENOLoaderV2Request(byte source, byte destination, byte functionCode)
            : this(source, destination, functionCode, null)
        {
        }

        public SELVENOLoaderV2Request(byte source, byte destination, byte functionCode, byte[] data)
        {
            _Source = source;
            _Destination = destination;
            _FunctionCode = functionCode;
            // A null payload becomes empty, giving a 9-byte frame whose length field is 00 00.
            _Data = data ?? new byte[0];
        }
        #endregion

        #region 报文
        /// <summary>
        /// 获取功能码
        /// </summary>
        public byte GetFunctionCode()
        {
            return _FunctionCode;
        }

        /// <summary>
        /// 生成报文
        /// </summary>
        public List<byte> ToBytes()
        {
            List<byte> bytes = new List<byte> { 0xAA, 0x55, _Source, _Destination, _FunctionCode };
            // Drops the top two bytes of the 4-byte big-endian length, so only its low 16 bits are
            // sent.
            bytes.AddRange(IBitConverter.GetBytes(_Data.Length, false).Skip(2));
            bytes.AddRange(_Data);
            // The CRC starts at index 2, which leaves out the 0xAA 0x55 header, and runs to the
            // last data byte.
            int crc = new CRCEntity(CRCCoding.Reversed).Sum(bytes.ToArray(), 2, bytes.Count - 2);
            bytes.AddRange(IBitConverter.GetBytes(crc, false).Skip(2));
            return bytes;
        }
        #endregion
    }
}
