/*
 * Converts between little-endian byte order and integers, lowest byte first.
 */
namespace Jalvavik.Fuse.GeneralUtil
{
    /// <summary>
    ///     Packs and unpacks the little-endian values of the HID packets.
    /// </summary>
    public static class ByteMacros
    {
        public static ushort HIDBYTES_PACK16(byte[] bytes)
        {
            // Reads only bytes[0..1]: {0x34, 0x12} gives 0x1234.
            return (ushort)(bytes[0] | (bytes[1] << 8));
        }

        public static uint HIDBYTES_PACK32(byte[] bytes, int offset)
        {
            return (uint)(bytes[offset] | (bytes[offset + 1] << 8) | (bytes[offset + 2] << 16) | (bytes[offset + 3] << 24));
        }

        public static byte HIDBYTES_UNPACK(long value, int idx)
        {
            // Index 0 is the lowest byte: value 0x1234 with idx 1 gives 0x12.
            return (byte)((value >> (8 * idx)) & 0xFF);
        }
    }
}
