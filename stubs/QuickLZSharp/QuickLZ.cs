// Stand-in for the QuickLZ compression library (QuickLZSharp), which no registry serves: 282_Seldenor
// compresses message bodies with it. This one hands the work on to the framework's Deflate, after a
// 4-byte length of the original: peers built from this code understand each other, while QuickLZ's
// own format is not produced. decompress gives null for data it can't read, as the callers expect.
using System;
using System.IO;
using System.IO.Compression;

namespace QuickLZSharp
{
    public static class QuickLZ
    {
        public static byte[] compress(byte[] source)
        {
            var output = new MemoryStream();
            output.Write(BitConverter.GetBytes(source.Length), 0, 4);
            using (var deflate = new DeflateStream(output, CompressionMode.Compress, true))
                deflate.Write(source, 0, source.Length);
            return output.ToArray();
        }

        public static byte[] decompress(byte[] source)
        {
            if (source == null || source.Length < 4)
                return null;
            int length = BitConverter.ToInt32(source, 0);
            if (length < 0)
                return null;
            var result = new byte[length];
            try
            {
                using (var deflate = new DeflateStream(new MemoryStream(source, 4, source.Length - 4), CompressionMode.Decompress))
                {
                    int read = 0, n;
                    while (read < length && (n = deflate.Read(result, read, length - read)) > 0)
                        read += n;
                    return read == length ? result : null;
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }
    }
}
