using System;
using System.Text;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Grows the byte arrays of the TSI messages. Strings are encoded with Encoding.Default, as the
    /// messages themselves are.
    /// </summary>
    public static class ArrayOps
    {
        public static void ByteAppend(ref byte[] buffer, byte[] data)
        {
            int length = buffer == null ? 0 : buffer.Length;
            Array.Resize(ref buffer, length + data.Length);
            Buffer.BlockCopy(data, 0, buffer, length, data.Length);
        }

        public static void ByteAppend(ref byte[] buffer, byte value)
        {
            ByteAppend(ref buffer, new byte[] { value });
        }

        public static void ByteAppend(ref byte[] buffer, string text)
        {
            ByteAppend(ref buffer, Encoding.Default.GetBytes(text ?? ""));
        }

        /// <summary>
        /// Appends the string followed by a zero byte.
        /// </summary>
        public static void ByteAppendSZ(ref byte[] buffer, string text)
        {
            ByteAppend(ref buffer, text);
            ByteAppend(ref buffer, (byte)0);
        }
    }
}
