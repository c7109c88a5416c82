/*
 * Encodes and decodes single OSC messages as byte arrays. ToBytes writes the address string, then
 * a type-tag string that starts with a comma and has one letter per argument, then the argument
 * data, with every field padded to a multiple of four bytes. FromBytes walks the same layout with
 * one shared read position, reading the tags first and then one value per tag letter. The Write
 * and Read helpers keep the padding rules of both directions in step.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace VS4.Osc
{
    /// <summary>
    /// One OSC 1.0 message: an address and int, string or blob arguments, big-endian and
    /// padded to four bytes. A null argument is sent as an empty string.
    /// </summary>
    public class OscMessage
    {
        public readonly string address;
        public readonly object[] args;

        public OscMessage(string address, params object[] args)
        {
            this.address = address;
            // The array is stored as passed, so later changes to its items show up in ToBytes.
            this.args = args;
        }

        public byte[] ToBytes()
        {
            // Tags and data are built side by side because the tag string comes before all the
            // data in the message, yet is only known once every argument has been seen.
            var tags = new StringBuilder(",");
            var data = new MemoryStream();
            foreach (object arg in args)
            {
                switch (arg)
                {
                    case int i:
                        tags.Append('i');
                        WriteInt(data, i);
                        break;
                    // Matching null here keeps it out of the default branch, where arg.GetType()
                    // would throw.
                    case string or null:
                        tags.Append('s');
                        WriteString(data, (string)arg ?? "");
                        break;
                    case byte[] b:
                        tags.Append('b');
                        WriteInt(data, b.Length);
                        data.Write(b);
                        // Blob padding is zero when the length is already a multiple of four: 5
                        // bytes get 3 zero bytes, and 8 bytes get none.
                        data.Write(new byte[(4 - b.Length % 4) % 4]);
                        break;
                    default:
                        throw new ArgumentException("No OSC type for " + arg.GetType());
                }
            }

            var message = new MemoryStream();
            WriteString(message, address);
            WriteString(message, tags.ToString());
            data.WriteTo(message);
            return message.ToArray();
        }

        /// <summary>
        /// Throws FormatException or ArgumentException for data that is not a well-formed message.
        /// </summary>
        public static OscMessage FromBytes(byte[] data)
        {
            int pos = 0;
            string address = ReadString(data, ref pos);
            string tags = ReadString(data, ref pos);
            if (!address.StartsWith("/") || !tags.StartsWith(","))
                throw new FormatException("Not an OSC message");

            // The leading comma is not an argument, so ",is" gives two arguments and "," gives
            // none.
            var args = new object[tags.Length - 1];
            for (int i = 0; i < args.Length; i++)
            {
                switch (tags[i + 1])
                {
                    case 'i':
                        args[i] = ReadInt(data, ref pos);
                        break;
                    case 's':
                        args[i] = ReadString(data, ref pos);
                        break;
                    case 'b':
                        int length = ReadInt(data, ref pos);
                        args[i] = data.AsSpan(pos, length).ToArray();
                        // Skips the blob and its padding, so a length of 5 advances 8 bytes; a
                        // length that runs past the end makes AsSpan throw first.
                        pos += (length + 3) & ~3;
                        break;
                    default:
                        throw new FormatException("OSC type tag not supported: " + tags[i + 1]);
                }
            }
            return new OscMessage(address, args);
        }

        private static void WriteInt(MemoryStream stream, int value)
        {
            Span<byte> bytes = stackalloc byte[4];
            BinaryPrimitives.WriteInt32BigEndian(bytes, value);
            stream.Write(bytes);
        }

        /// <summary>
        /// A string ends with one to four zero bytes, so the next field starts on a multiple of four.
        /// </summary>
        private static void WriteString(MemoryStream stream, string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            stream.Write(bytes);
            // Writes 4 - n % 4 zeros, which is never zero: 3 bytes get 1 zero and 4 bytes get 4.
            stream.Write(new byte[4 - bytes.Length % 4]);
        }

        private static int ReadInt(byte[] data, ref int pos)
        {
            int value = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(pos, 4));
            pos += 4;
            return value;
        }

        private static string ReadString(byte[] data, ref int pos)
        {
            int end = Array.IndexOf(data, (byte)0, pos);
            if (end < 0)
                throw new FormatException("OSC string without end");
            string value = Encoding.UTF8.GetString(data, pos, end - pos);
            // Steps past the terminator and the padding that WriteString wrote: for "/a" at 0 the
            // zero is at 2 and pos becomes 4, and a 4-byte string whose zero is at 4 moves pos to
            // 8.
            pos = (end + 4) & ~3;
            return value;
        }
    }
}
