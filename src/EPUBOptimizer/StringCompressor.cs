/*
 * Packs a string into Base64 text and unpacks such text back. The packed bytes are a 4-byte length
 * of the string's UTF-8 form followed by its GZip stream. DecompressString relies on that length
 * prefix to size its output buffer.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;


namespace EPUBOptimizer
{
    static class StringCompressor
    {
        /// <summary>
        /// Compresses the string.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static string CompressString(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            var memoryStream = new MemoryStream();
            // leaveOpen is true so the MemoryStream stays usable after the GZipStream is disposed,
            // and that disposal flushes the last compressed bytes before they are read back.
            using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
            {
                gZipStream.Write(buffer, 0, buffer.Length);
            }

            memoryStream.Position = 0;

            var compressedData = new byte[memoryStream.Length];
            memoryStream.Read(compressedData, 0, compressedData.Length);

            var gZipBuffer = new byte[compressedData.Length + 4];
            Buffer.BlockCopy(compressedData, 0, gZipBuffer, 4, compressedData.Length);
            // The prefix holds the UTF-8 byte count in machine byte order, not the character
            // count; for "abc" it is 3.
            Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gZipBuffer, 0, 4);
            return Convert.ToBase64String(gZipBuffer);
        }

        /// <summary>
        /// Decompresses the string.
        /// </summary>
        /// <param name="compressedText">The compressed text.</param>
        /// <returns></returns>
        public static string DecompressString(string compressedText)
        {
            byte[] gZipBuffer = Convert.FromBase64String(compressedText);
            using (var memoryStream = new MemoryStream())
            {
                // The first four bytes give the decompressed size; the rest is the GZip data.
                int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
                memoryStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);

                var buffer = new byte[dataLength];

                memoryStream.Position = 0;
                using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                {
                    int offset = 0;
                    int read;
                    // Read may return fewer bytes than asked, so it is called until the buffer is
                    // full or the stream ends.
                    while (offset < buffer.Length && (read = gZipStream.Read(buffer, offset, buffer.Length - offset)) > 0)
                    {
                        offset += read;
                    }
                }

                return Encoding.UTF8.GetString(buffer);
            }
        }

    }
}
