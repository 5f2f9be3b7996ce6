/*
 * Tests frame building and parsing without a port. Requests built by SELVENOLoaderV2Request are
 * fed to the client's private Unpack, and the outcome is read from ResponseList and the two
 * callbacks.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Reflection;
using Xunit;

namespace BootloaderV2Test.Tests
{
    public class TelegramTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test starts with an empty client and
        /// empty lists.
        /// </summary>
        private readonly SerialPortClient client = new SerialPortClient();
        private readonly List<List<byte>> errorData = new List<List<byte>>();
        private readonly List<SELVENOLoaderV2Response> errorResponses = new List<SELVENOLoaderV2Response>();

        public TelegramTests()
        {
            client.ErrorDataCallback = errorData.Add;
            client.ErrorResponseCallback = errorResponses.Add;
        }

        /// <summary>
        /// 把收到的字节交给客户端解包
        /// </summary>
        private void Receive(params List<byte>[] chunks)
        {
            // One buffer is kept across all chunks, as in the receive thread, and Unpack is called
            // after each chunk arrives.
            var buffer = new List<byte>();
            foreach (var chunk in chunks)
            {
                buffer.AddRange(chunk);
                typeof(SerialPortClient).GetMethod("Unpack", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(client, new object[] { buffer });
            }
        }

        [Fact]
        public void RequestIsReadBackAsReplyAcrossChunks()
        {
            var bytes = new SELVENOLoaderV2Request(0x01, 0xC0, 0x02, new byte[] { 0x56, 0x32 }).ToBytes();
            Assert.Equal(new byte[] { 0xAA, 0x55, 0x01, 0xC0, 0x02, 0x00, 0x02, 0x56, 0x32 }, bytes.GetRange(0, 9));

            // Splitting after four bytes means the first call sees only part of the header and
            // must wait for more.
            Receive(bytes.GetRange(0, 4), bytes.GetRange(4, bytes.Count - 4));

            var response = Assert.Single(client.ResponseList);
            Assert.Equal(0x02, response.GetFunctionCode());
            Assert.Equal(new byte[] { 0x56, 0x32 }, response.GetData());
            Assert.Empty(errorData);
        }

        [Fact]
        public void SpoiltCrcAndTextReachErrorDataCallback()
        {
            var bytes = new SELVENOLoaderV2Request(0x01, 0xC0, 0x00).ToBytes();
            // Flipping the lowest CRC bit makes the frame fail its check.
            bytes[bytes.Count - 1] ^= 0x01;
            var text = new List<byte> { (byte)'O', (byte)'K', 0x0D, 0x0A };

            Receive(text, bytes);

            // The text has no 0xAA, so it is reported whole as leading bytes, and the bad frame
            // follows as a second block.
            Assert.Equal(new[] { text, bytes }, errorData);
            Assert.Empty(client.ResponseList);
        }

        [Fact]
        public void ErrorCodeTelegramGoesToItsCallbackOnly()
        {
            var bytes = new SELVENOLoaderV2Request(0x01, 0xC0, 0xFF, new byte[] { 0xF3, 0x03 }).ToBytes();

            Receive(bytes);

            Assert.Equal(bytes, Assert.Single(errorResponses).ToBytes());
            Assert.Empty(client.ResponseList);
        }

        [Fact]
        public void RemoveDataLeavesTheSlavesReply()
        {
            // Function 0xF0 with data 03 02 56; RemoveData drops the first two bytes, leaving 56.
            Receive(new SELVENOLoaderV2Request(0x01, 0xC0, 0xF0, new byte[] { 0x03, 0x02, 0x56 }).ToBytes());
            var response = Assert.Single(client.ResponseList);

            response.RemoveData();

            Assert.Equal(new byte[] { 0x56 }, response.GetData());
        }

        [Fact]
        public void PortThatCannotBeOpenedGivesTheMessage()
        {
            string errorMessage;
            // No such port exists, so Open catches the exception and returns false with its
            // message.
            Assert.False(client.Open("/dev/ttyACM99", 9600, Parity.None, 8, StopBits.One, out errorMessage));
            Assert.NotEmpty(errorMessage);
        }
    }
}
