using System.IO;
using System.IO.Compression;

namespace umsr_port.tools
{
    /// <summary>
    /// Packs and unpacks a file's bytes (the diagram layout CONF/dsb.bin) as a GZip stream;
    /// Decompress reads what Compress writes.
    /// </summary>
    public static class DataTools
    {
        public static byte[] Compress(byte[] data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
                {
                    zip.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }

        public static byte[] Decompress(byte[] data)
        {
            using (MemoryStream input = new MemoryStream(data))
            using (GZipStream zip = new GZipStream(input, CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                zip.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
