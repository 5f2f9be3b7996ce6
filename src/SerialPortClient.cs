/*
 * Opens a serial port and reads it on a dedicated background thread, appending the bytes to one
 * buffer and cutting Loader V2 frames from its front. Frames with a correct CRC become
 * SELVENOLoaderV2Response objects. Function code 0xFF goes to ErrorResponseCallback, and any other
 * code is appended to ResponseList under locker. Bytes before a header, and frames failing the
 * CRC, go to ErrorDataCallback. Both callbacks run on the receive thread.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using XmasCE.Conversion;
using XmasCE.CRC;

namespace BootloaderV2Test
{
    /// <summary>
    /// 串口客户端
    /// </summary>
    /// <remarks>
    /// 在自己的后台线程上读串口（Mono 不触发 DataReceived），把数据切成报文：
    /// 正确的报文放入 ResponseList，错误码报文（功能码 0xFF）交给 ErrorResponseCallback，
    /// 不成报文或 CRC 错误的数据交给 ErrorDataCallback。
    /// </remarks>
    public class SerialPortClient
    {
        #region 成员变量
        /// <summary>
        /// 收到的响应报文，用 locker 加锁
        /// </summary>
        public List<SELVENOLoaderV2Response> ResponseList = new List<SELVENOLoaderV2Response>();
        /// <summary>
        /// Anyone reading ResponseList must take this lock too, because the receive thread adds to
        /// the list under it.
        /// </summary>
        public object locker = new object();
        /// <summary>
        /// 收到错误码报文
        /// </summary>
        public Action<SELVENOLoaderV2Response> ErrorResponseCallback;
        /// <summary>
        /// 收到错误数据
        /// </summary>
        public Action<List<byte>> ErrorDataCallback;
        private SerialPort _SerialPort = null;
        #endregion

        #region 打开关闭
        /// <summary>
        /// 打开串口
        /// </summary>
        public bool Open(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits, out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                SerialPort serialPort = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
                // The short read timeout makes Read return regularly, so the receive loop can
                // notice that the port has been closed.
                serialPort.ReadTimeout = 100;
                serialPort.Open();
                // The field is set only after Open succeeds; a failed open leaves the previous
                // reference unchanged.
                _SerialPort = serialPort;

                // The thread gets its own port reference, so it keeps using that port after Close
                // has cleared the field, sees IsOpen false and ends.
                Thread thread = new Thread(() => Receive(serialPort));
                thread.IsBackground = true;
                thread.Start();
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        /// <remarks>不等待接收线程：回调经 Invoke 回到界面线程，而调用 Close 的正是界面线程。</remarks>
        public void Close()
        {
            SerialPort serialPort = _SerialPort;
            // Clearing the field before closing makes Write return early instead of writing to the
            // closing port.
            _SerialPort = null;
            if (serialPort != null)
            {
                serialPort.Close();
            }
        }
        #endregion

        #region 收发
        /// <summary>
        /// 发送
        /// </summary>
        public void Write(List<byte> bytes)
        {
            SerialPort serialPort = _SerialPort;
            if (serialPort == null || !serialPort.IsOpen)
            {
                return;
            }
            try
            {
                serialPort.Write(bytes.ToArray(), 0, bytes.Count);
            }
            catch (InvalidOperationException)
            {
                // 停止时运行线程可能正好在写，端口已被界面线程关闭
            }
        }

        /// <summary>
        /// 接收线程
        /// </summary>
        private void Receive(SerialPort serialPort)
        {
            List<byte> buffer = new List<byte>();
            byte[] bytes = new byte[4096];
            while (serialPort.IsOpen)
            {
                int count;
                try
                {
                    count = serialPort.Read(bytes, 0, bytes.Length);
                }
                catch (TimeoutException)
                {
                    // No data arrived within the timeout; loop round to check IsOpen again.
                    continue;
                }
                catch (Exception)
                {
                    //端口已关闭
                    break;
                }
                // The buffer lives as long as the thread, so a frame split over several reads is
                // completed by later ones.
                buffer.AddRange(bytes.Take(count));
                Unpack(buffer);
            }
        }

        /// <summary>
        /// 解包
        /// </summary>
        /// <remarks>从 buffer 开头切出完整的报文，不完整的报文留待下次。</remarks>
        private void Unpack(List<byte> buffer)
        {
            while (buffer.Count > 0)
            {
                //查找帧头 0xAA 0x55，末尾单独的 0xAA 可能是下一帧的开头
                int head = 0;
                // Stops at a 0xAA followed by 0x55, or at a 0xAA that is the last byte, since that
                // byte may start a frame that is still arriving.
                while (head < buffer.Count
                    && !(buffer[head] == 0xAA && (head + 1 == buffer.Count || buffer[head + 1] == 0x55)))
                {
                    head++;
                }
                if (head > 0)
                {
                    // Bytes before the header are reported as one block and removed, and then the
                    // search starts again.
                    ErrorDataCallback?.Invoke(buffer.GetRange(0, head));
                    buffer.RemoveRange(0, head);
                    continue;
                }

                //帧头、地址、功能码、长度共7字节，加数据和2字节CRC
                if (buffer.Count < 7)
                {
                    return;
                }
                // The length field sits at bytes 5-6. For example, a data length of 2 gives 7 + 2
                // + 2 = 11 bytes.
                int length = 9 + IBitConverter.ToUInt16(buffer.ToArray(), 5, false);
                if (buffer.Count < length)
                {
                    return;
                }
                List<byte> telegram = buffer.GetRange(0, length);
                buffer.RemoveRange(0, length);

                byte[] tmp = telegram.ToArray();
                // The CRC covers the source byte through the last data byte: it starts at 2 and
                // spans the length minus the 2 header bytes and the 2 CRC bytes.
                int crc = new CRCEntity(CRCCoding.Reversed).Sum(tmp, 2, length - 4);
                if (IBitConverter.ToUInt16(tmp, length - 2, false) != crc)
                {
                    ErrorDataCallback?.Invoke(telegram);
                    continue;
                }

                var response = new SELVENOLoaderV2Response(telegram);
                if (response.GetFunctionCode() == 0xFF)
                {
                    ErrorResponseCallback?.Invoke(response);
                }
                else
                {
                    lock (locker)
                    {
                        ResponseList.Add(response);
                    }
                }
            }
        }
        #endregion
    }
}
