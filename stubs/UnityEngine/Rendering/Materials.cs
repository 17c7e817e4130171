// Stand-in for the Unity engine's materials, shaders and textures (UnityEngine.Material, Shader, Texture2D, RenderTexture, Graphics, QualitySettings): not the engine; they keep their values and draw nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Vector4> globalVectors = new Dictionary<string, Vector4>();

        public static void SetGlobalVector(string name, Vector4 value) { globalVectors[name] = value; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name + " (Instance)";
            colors = new Dictionary<string, Color>(source.colors);
            vectors = new Dictionary<string, Vector4>(source.vectors);
            floats = new Dictionary<string, float>(source.floats);
        }

        public Shader shader { get; set; }

        public void SetColor(string name, Color value) { colors[name] = value; }
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public enum TextureFormat { RGB24 = 3 }

    public enum RenderTextureFormat { R8 = 16 }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    // Its pixels stay black: nothing is ever drawn into a render texture to read back.
    public class Texture2D : Texture
    {
        byte[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            // textureFormat and mipChain are ignored: the buffer is always 3 bytes a pixel with no
            // mip levels, so a 4 by 2 texture holds 24 bytes.
            pixels = new byte[width * height * 3];
        }

        public void ReadPixels(Rect source, int destX, int destY) { }

        public byte[] GetRawTextureData() { return (byte[])pixels.Clone(); }

        // A real PNG file of the pixels (8-bit RGB, rows bottom-up in memory, top-down in the file).
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                for (int row = height - 1; row >= 0; row--)
                {
                    z.WriteByte(0);
                    z.Write(pixels, row * width * 3, width * 3);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, width);
            WriteBigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public byte[] EncodeToJPG()
        {
            // Unity's EncodeToJPG returns JPEG bytes; this one always throws.
            throw new NotSupportedException("The stand-in has no JPEG encoder.");
        }

        static void WriteBigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] length = new byte[4];
            WriteBigEndian(length, 0, data.Length);
            stream.Write(length, 0, 4);
            byte[] typeAndData = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
            Array.Copy(data, 0, typeAndData, 4, data.Length);
            stream.Write(typeAndData, 0, typeAndData.Length);
            byte[] crc = new byte[4];
            WriteBigEndian(crc, 0, (int)Crc32.Compute(typeAndData));
            stream.Write(crc, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        /// <summary>
        /// depth is ignored, and so is format in the overload below; only the size is kept. Create
        /// always returns true, as nothing is allocated.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }

        public bool Create() { return true; }

        public void Release() { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Starts at 5 rather than the project's configured level. Any index is stored as given,
        /// with no range check and no effect on shadowDistance or the other settings, unlike
        /// Unity's switch of quality level.
        /// </summary>
        static int level = 5;

        public static float shadowDistance { get; set; } = 150f;
        public static float shadowNearPlaneOffset { get; set; } = 3f;

        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
    }

    // The usual CRC-32 (polynomial 0xEDB88320), for PNG chunks and animator name hashes.
    static class Crc32
    {
        static readonly uint[] table = BuildTable();

        static uint[] BuildTable()
        {
            uint[] t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        internal static uint Compute(byte[] data)
        {
            uint c = 0xFFFFFFFFu;
            foreach (byte b in data) c = table[(c ^ b) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }
    }
}
