// Stand-in for Unity's UnityEngine.Texture and Texture2D (engine not available here): size, settings and pixels kept
// in memory. Encoded images given to LoadImage are kept as bytes with their real size; their pixels are not decoded
// (GetPixels of such a texture gives blank pixels of that size).
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        protected int texWidth;
        protected int texHeight;

        public int width => texWidth;
        public int height => texHeight;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public TextureFormat format { get; private set; }
        public bool mipmap { get; private set; }

        // The image as last loaded (LoadImage) or applied (Apply, as PNG); null while written pixels wait for Apply.
        public byte[] encodedBytes { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            texWidth = width;
            texHeight = height;
            format = textureFormat;
            mipmap = mipChain;
        }

        // Takes a PNG or JPEG file: the texture gets the image's size. False (texture unchanged) for other data.
        public bool LoadImage(byte[] data)
        {
            if (!PngCodec.TryReadSize(data, out int w, out int h)) return false;
            texWidth = w;
            texHeight = h;
            pixels = null;
            encodedBytes = data;
            return true;
        }

        public Color[] GetPixels()
        {
            var copy = new Color[texWidth * texHeight];
            if (pixels != null) Array.Copy(pixels, copy, Math.Min(pixels.Length, copy.Length));
            return copy;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != texWidth * texHeight)
                throw new ArgumentException("SetPixels: array size must be width * height (" + texWidth * texHeight + ")");
            pixels = (Color[])colors.Clone();
            encodedBytes = null;
        }

        public bool Resize(int width, int height)
        {
            texWidth = width;
            texHeight = height;
            pixels = null;
            encodedBytes = null;
            return true;
        }

        // Copies a region of the screen into the texture at (destX, destY). Nothing is drawn on the stand-in's
        // screen, so the region reads as opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            if (pixels == null) pixels = new Color[texWidth * texHeight];
            int w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int tx = destX + x, ty = destY + y;
                    if (tx < 0 || ty < 0 || tx >= texWidth || ty >= texHeight) continue;
                    pixels[ty * texWidth + tx] = Color.black;
                }
            encodedBytes = null;
        }

        // Unity uploads the pixels to the GPU here; the stand-in keeps the uploaded image as PNG bytes.
        public void Apply()
        {
            if (pixels == null && encodedBytes != null) return;
            var colors = new Color32[texWidth * texHeight];
            if (pixels != null) for (int i = 0; i < colors.Length && i < pixels.Length; i++) colors[i] = pixels[i];
            encodedBytes = PngCodec.Encode(texWidth, texHeight, colors);
        }
    }
}
