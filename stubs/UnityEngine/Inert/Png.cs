// Stand-in helper for Unity's texture encoding: writes a valid PNG of a given size with clear pixels.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class Png
    {
        public static byte[] Encode(int width, int height, int channels)
        {
            width = System.Math.Max(1, width);
            height = System.Math.Max(1, height);
            var output = new MemoryStream();
            output.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

            var header = new MemoryStream();
            WriteInt(header, width);
            WriteInt(header, height);
            header.WriteByte(8);
            header.WriteByte((byte)(channels == 3 ? 2 : 6));
            header.WriteByte(0);
            header.WriteByte(0);
            header.WriteByte(0);
            WriteChunk(output, "IHDR", header.ToArray());

            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * channels];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            WriteChunk(output, "IDAT", raw.ToArray());
            WriteChunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        private static void WriteInt(Stream s, int v)
        {
            s.WriteByte((byte)(v >> 24));
            s.WriteByte((byte)(v >> 16));
            s.WriteByte((byte)(v >> 8));
            s.WriteByte((byte)v);
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            WriteInt(s, data.Length);
            s.Write(typeBytes, 0, 4);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFFu;
            crc = Crc(crc, typeBytes);
            crc = Crc(crc, data);
            WriteInt(s, unchecked((int)~crc));
        }

        private static uint Crc(uint crc, byte[] data)
        {
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return crc;
        }
    }
}
