// Stand-in for MemoryIO, the embedded-controller register driver (a device): registers are kept in memory.
// Read("F7") gives the byte at register 0xF7; Write("F7", "C2") stores 0xC2 there.
using System.Globalization;

namespace MemoryIO
{
    public class MemoryAccess
    {
        readonly byte[] registers = new byte[256];

        public byte[] Read(string register)
        {
            return new byte[] { registers[int.Parse(register, NumberStyles.HexNumber)] };
        }

        public void Write(string register, string value)
        {
            registers[int.Parse(register, NumberStyles.HexNumber)] = byte.Parse(value, NumberStyles.HexNumber);
        }
    }
}
