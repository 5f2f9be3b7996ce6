using System.Collections.Generic;
using System.Linq;

namespace BootloaderV2Test
{
    /// <summary>
    /// Loader V2 响应报文
    /// </summary>
    /// <remarks>格式与请求报文相同，由 SerialPortClient 从接收的数据中切出并校验。</remarks>
    public class SELVENOLoaderV2Response
    {
        #region 成员变量
        private List<byte> _Telegram;
        private byte[] _Data;
        #endregion

        #region 构造
        /// <param name="telegram">CRC 正确的整条报文</param>
        public SELVENOLoaderV2Response(List<byte> telegram)
        {
            _Telegram = telegram;
            _Data = telegram.GetRange(7, telegram.Count - 9).ToArray();
        }
        #endregion

        #region 报文
        /// <summary>
        /// 获取功能码
        /// </summary>
        public byte GetFunctionCode()
        {
            return _Telegram[4];
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        public byte[] GetData()
        {
            return _Data;
        }

        /// <summary>
        /// 移除转发头
        /// </summary>
        /// <remarks>去掉 0xF0 响应数据的前两个字节 [从设备ID, 从设备功能码]，之后 GetData 得到从设备自己的响应数据。</remarks>
        public void RemoveData()
        {
            _Data = _Data.Skip(2).ToArray();
        }

        /// <summary>
        /// 获取整条报文
        /// </summary>
        public List<byte> ToBytes()
        {
            return _Telegram;
        }
        #endregion
    }
}
