/*
 * Packs integers into little-endian byte runs and reads them back, with the lowest byte at the
 * lowest index, for the EndianBitConverter base.
 */
namespace ni.utils.conversions {
    public sealed class LittleEndianBitConverter : EndianBitConverter {
        public LittleEndianBitConverter() { }

        public sealed override bool isLittleEndian() {
            return true;
        }

        public sealed override Endianness Endianness {
            get {
                return Endianness.LittleEndian;
            }
        }

        protected override void copyBytesImpl(long value, int bytes, byte[] buffer, int index) {
            for (int i = 0; i < bytes; i++) {
                // Writes the low byte, then shifts it away: 0x1234 with bytes = 2 gives {0x34,
                // 0x12}.
                buffer[i + index] = (byte)(value & 0xFF);
                value = value >> 8;
            }
        }

        protected override long fromBytes(byte[] buffer, int startIndex, int bytesToConvert) {
            long ret = 0;
            for (int i = 0; i < bytesToConvert; i++) {
                // Reads from the last byte down so the first byte lands lowest: {0x34, 0x12} gives
                // 0x1234.
                ret = ret << 8 | buffer[startIndex + bytesToConvert - 1 - i];
            }
            return ret;
        }
    }
}
