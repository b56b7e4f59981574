// Stand-in helper for Unity's image import (engine not available here): reads PNG/JPEG sizes and writes plain PNG files.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    internal static class PngCodec
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        // Width and height from a PNG (IHDR) or JPEG (SOFn) header; false for anything else.
        public static bool TryReadSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null) return false;
            if (data.Length >= 24 && data.AsSpan(0, 8).SequenceEqual(Signature))
            {
                width = ReadBigEndian(data, 16, 4);
                height = ReadBigEndian(data, 20, 4);
                return width > 0 && height > 0;
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte marker = data[i + 1];
                    if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7) || marker == 0xFF) { i++; continue; }
                    int length = ReadBigEndian(data, i + 2, 2);
                    bool isFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (isFrame)
                    {
                        height = ReadBigEndian(data, i + 5, 2);
                        width = ReadBigEndian(data, i + 7, 2);
                        return width > 0 && height > 0;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }

        static int ReadBigEndian(byte[] d, int offset, int count)
        {
            int v = 0;
            for (int k = 0; k < count; k++) v = (v << 8) | d[offset + k];
            return v;
        }

        // An 8-bit RGBA PNG of the given pixels (row 0 is the bottom row, as Unity stores them).
        public static byte[] Encode(int width, int height, Color32[] pixels)
        {
            var raw = new byte[(width * 4 + 1) * height];
            for (int y = 0; y < height; y++)
            {
                int row = (height - 1 - y) * width, o = y * (width * 4 + 1);
                raw[o++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[row + x];
                    raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b; raw[o++] = c.a;
                }
            }
            byte[] compressed;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Fastest, true)) z.Write(raw, 0, raw.Length);
                compressed = ms.ToArray();
            }
            using var png = new MemoryStream();
            png.Write(Signature, 0, Signature.Length);
            var ihdr = new byte[13];
            WriteBigEndian(ihdr, 0, width);
            WriteBigEndian(ihdr, 4, height);
            ihdr[8] = 8; ihdr[9] = 6;
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", compressed);
            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void WriteBigEndian(byte[] d, int offset, int v)
        {
            d[offset] = (byte)(v >> 24); d[offset + 1] = (byte)(v >> 16); d[offset + 2] = (byte)(v >> 8); d[offset + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBigEndian(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc(head.AsSpan(4, 4), 0xFFFFFFFFu);
            crc = Crc(data, crc) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            WriteBigEndian(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        static uint[] crcTable;

        static uint Crc(ReadOnlySpan<byte> data, uint crc)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                crcTable = t;
            }
            foreach (byte b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc;
        }

        public static bool IsImageExtension(string ext)
        {
            ext = ext.ToLowerInvariant();
            return ext == ".png" || ext == ".jpg" || ext == ".jpeg";
        }
    }
}
