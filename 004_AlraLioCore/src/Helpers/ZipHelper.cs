using System.IO;
using System.IO.Compression;
using System.Text;

namespace AlraLioCore.Helpers
{
    /// <summary>
    /// Сжатие текстовых данных в массив байт.
    /// </summary>
    public static class ZipHelper
    {
        /// <summary>
        /// Сжимает строку в массив байт.
        /// </summary>
        /// <param name="str">Строка, которую необходимо сжать.</param>
        /// <returns></returns>
        public static byte[] ZipString(string str)
        {
            // Both null and empty input give null, not an empty gzip stream.
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }

            var bytes = Encoding.UTF8.GetBytes(str);
            return ZipData(bytes);
        }

        /// <summary>
        /// Сжимает массив байт.
        /// </summary>
        /// <param name="data">Массив байт, который необходимо сжать.</param>
        /// <returns></returns>
        public static byte[] ZipData(byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            byte[] zippedData;
            using (var outStream = new MemoryStream())
            {
                // leaveOpen keeps outStream alive. Disposing the GZipStream writes the gzip
                // footer, so ToArray must come after this block.
                using (var tinyStream = new GZipStream(outStream, CompressionMode.Compress, true))
                {
                    tinyStream.Write(data, 0, data.Length);
                }

                zippedData = outStream.ToArray();
            }

            return zippedData;
        }

        /// <summary>
        /// Разжимает массив байт.
        /// </summary>
        /// <param name="zippedData">Сжатый массив байт.</param>
        /// <returns></returns>
        public static byte[] UnzipData(byte[] zippedData)
        {
            // Null input throws from MemoryStream, and corrupt data throws InvalidDataException
            // while reading.
            using (var inStream = new MemoryStream(zippedData))
            {
                using (var bigStream = new GZipStream(inStream, CompressionMode.Decompress, true))
                {
                    using (var outBigStream = new MemoryStream())
                    {
                        var buffer = new byte[32768];
                        int bytesRead;
                        // Reads in 32 KB chunks until Read returns 0, so output of any length is
                        // collected.
                        while ((bytesRead = bigStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            outBigStream.Write(buffer, 0, bytesRead);
                        }

                        return outBigStream.ToArray();
                    }
                }
            }
        }
    }
}
