/*
 * Unit tests that pin the CRC check value and the byte order of the conversion helpers.
 */
using System.Text;
using XmasCE.Conversion;
using XmasCE.CRC;
using Xunit;

namespace BootloaderV2Test.Tests
{
    public class ConversionTests
    {
        [Fact]
        public void CrcReversedGivesTheCheckValue()
        {
            // The two leading bytes make the test also cover a non-zero offset; 0x4B37 is the
            // usual check value of this CRC for the nine ASCII digits.
            byte[] data = Encoding.ASCII.GetBytes("xx123456789");
            Assert.Equal(0x4B37, (ushort)new CRCEntity(CRCCoding.Reversed).Sum(data, 2, 9));
        }

        [Fact]
        public void NumbersGoMostSignificantByteFirst()
        {
            Assert.Equal(new byte[] { 0x08, 0x00, 0x84, 0x01 }, IBitConverter.GetBytes(0x08008401, false));
            Assert.Equal(new byte[] { 0x01, 0x84, 0x00, 0x08 }, IBitConverter.GetBytes(0x08008401, true));
            byte[] bytes = { 0xFF, 0x12, 0x34, 0x56, 0x78 };
            Assert.Equal(0x12345678, IBitConverter.ToInt32(bytes, 1, false));
            Assert.Equal((ushort)0x3412, IBitConverter.ToUInt16(bytes, 1, true));
            // FF 12 read big-endian is 0xFF12, which as a signed 16-bit value is -238.
            Assert.Equal((short)-238, IBitConverter.ToInt16(bytes, 0, false));
        }
    }
}
