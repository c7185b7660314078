// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, Cubemap and Sprite (Unity engine): Texture2D holds real
// pixels (bottom row first, as Unity), decodes PNG/JPG with StbImageSharp and encodes with StbImageWriteSharp; a
// RenderTexture holds pixels only when Graphics.Blit gives it some.
using System;
using System.IO;

namespace UnityEngine
{
    public class Texture : Object
    {
        int m_Width, m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;
        internal void SetSize(int w, int h) { m_Width = w; m_Height = h; }
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;

        public TextureFormat format { get; private set; }
        /// <summary>
        /// Always true in this stub; in Unity it turns false after Apply with makeNoLongerReadable
        /// or LoadImage with markNonReadable.
        /// </summary>
        public bool isReadable => true;
        /// <summary>
        /// Stays 1 even when mipChain is true; Unity then counts the whole mip chain.
        /// </summary>
        public int mipmapCount { get; private set; } = 1;

        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        /// <summary>
        /// mipChain and linear are ignored here; Unity builds mip levels from the first and treats
        /// the data as linear rather than sRGB with the second.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public override int width { get => base.width; set => throw new NotSupportedException("Texture2D.width can not be set"); }
        public override int height { get => base.height; set => throw new NotSupportedException("Texture2D.height can not be set"); }

        void Allocate(int w, int h)
        {
            w = Math.Max(0, w); h = Math.Max(0, h);
            SetSize(w, h);
            m_Pixels = new Color[w * h];
            var black = new Color(0f, 0f, 0f, 1f);
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = black;
        }

        int Wrap(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Repeat) { v %= size; return v < 0 ? v + size : v; }
            return v < 0 ? 0 : v >= size ? size - 1 : v;
        }

        public Color GetPixel(int x, int y)
        {
            if (width == 0 || height == 0) return default;
            return m_Pixels[Wrap(y, height) * width + Wrap(x, width)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (width == 0 || height == 0) return;
            m_Pixels[Wrap(y, height) * width + Wrap(x, width)] = color;
        }

        public Color GetPixelBilinear(float u, float v)
        {
            if (width == 0 || height == 0) return default;
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(a, b, ty);
        }

        public Color[] GetPixels() => (Color[])m_Pixels.Clone();
        /// <summary>
        /// miplevel is ignored, so the full-size pixels come back; Unity returns the pixels of that
        /// mip level.
        /// </summary>
        public Color[] GetPixels(int miplevel) => GetPixels();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
            return r;
        }

        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);
        public void SetPixels(Color[] colors, int miplevel) => SetPixels(colors);

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                {
                    int px = x + i, py = y + j;
                    if (px >= 0 && py >= 0 && px < width && py < height) m_Pixels[py * width + px] = colors[j * blockWidth + i];
                }
        }

        public Color32[] GetPixels32()
        {
            var r = new Color32[m_Pixels.Length];
            for (int i = 0; i < r.Length; i++) r[i] = m_Pixels[i];
            return r;
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = colors[i];
        }

        /// <summary>
        /// Empty in this stub: the pixels need no upload and stay readable, while Unity uploads to
        /// the GPU and drops the CPU copy when makeNoLongerReadable is true.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        /// <summary>
        /// markNonReadable is ignored here; in Unity it frees the CPU copy after the upload.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            if (data == null || data.Length == 0) return false;
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null || img.Data == null) return false;
            bool jpg = data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8;
            format = jpg ? TextureFormat.RGB24 : TextureFormat.RGBA32;
            Allocate(img.Width, img.Height);
            int w = img.Width, h = img.Height;
            for (int row = 0; row < h; row++)
            {
                int y = h - 1 - row;
                for (int x = 0; x < w; x++)
                {
                    int s = (row * w + x) * 4;
                    m_Pixels[y * w + x] = new Color(img.Data[s] / 255f, img.Data[s + 1] / 255f, img.Data[s + 2] / 255f, img.Data[s + 3] / 255f);
                }
            }
            return true;
        }

        byte[] TopDownBytes(int comps)
        {
            int w = width, h = height;
            var b = new byte[w * h * comps];
            for (int row = 0; row < h; row++)
            {
                int y = h - 1 - row;
                for (int x = 0; x < w; x++)
                {
                    Color32 c = m_Pixels[y * w + x];
                    int d = (row * w + x) * comps;
                    b[d] = c.r; b[d + 1] = c.g; b[d + 2] = c.b;
                    if (comps == 4) b[d + 3] = c.a;
                }
            }
            return b;
        }

        public byte[] EncodeToPNG()
        {
            if (width == 0 || height == 0) return null;
            using var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(TopDownBytes(4), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        public byte[] EncodeToJPG(int quality)
        {
            if (width == 0 || height == 0) return null;
            using var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(TopDownBytes(3), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, Math.Clamp(quality, 1, 100));
            return ms.ToArray();
        }

        public byte[] EncodeToJPG() => EncodeToJPG(75);

        /// <summary>
        /// Unity reads from the screen when RenderTexture.active is null; this stub then leaves the
        /// texture unchanged.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture rt = RenderTexture.active;
            if (rt == null || rt.pixels == null) return;
            int sx = (int)source.x, sy = (int)source.y, sw = (int)source.width, sh = (int)source.height;
            for (int j = 0; j < sh; j++)
                for (int i = 0; i < sw; i++)
                {
                    int rx = sx + i, ry = sy + j, dx = destX + i, dy = destY + j;
                    if (rx < 0 || ry < 0 || rx >= rt.width || ry >= rt.height) continue;
                    if (dx < 0 || dy < 0 || dx >= width || dy >= height) continue;
                    m_Pixels[dy * width + dx] = rt.pixels[ry * rt.width + rx];
                }
        }

        internal Color[] pixels => m_Pixels;
    }

    public class RenderTexture : Texture
    {
        [NonSerialized] internal Color[] pixels;
        bool m_Created;

        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; } = RenderTextureFormat.Default;
        public int antiAliasing { get; set; } = 1;

        public RenderTexture() : this(256, 256, 24) { }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            SetSize(width, height);
            this.depth = depth;
            this.format = format;
        }
        public RenderTexture(RenderTexture textureToCopy)
        {
            if (textureToCopy == null) throw new ArgumentNullException(nameof(textureToCopy));
            SetSize(textureToCopy.width, textureToCopy.height);
            depth = textureToCopy.depth;
            format = textureToCopy.format;
            antiAliasing = textureToCopy.antiAliasing;
            filterMode = textureToCopy.filterMode;
            wrapMode = textureToCopy.wrapMode;
        }

        /// <summary>
        /// Only sets a flag in this stub; Unity allocates the texture on the GPU here.
        /// </summary>
        public bool Create() { m_Created = true; return true; }
        public void Release() { m_Created = false; pixels = null; }
        public bool IsCreated() => m_Created;

        /// <summary>
        /// Empty in this stub, so equirect keeps its contents; Unity renders the cubemap into it.
        /// </summary>
        public void ConvertToEquirect(RenderTexture equirect, Camera.MonoOrStereoscopicEye eye = Camera.MonoOrStereoscopicEye.Mono) { }
    }

    public class Cubemap : Texture
    {
        public TextureFormat format { get; private set; }
        public Cubemap() : this(64, TextureFormat.RGBA32, false) { }
        public Cubemap(int width, TextureFormat textureFormat, bool mipChain)
        {
            SetSize(width, width);
            format = textureFormat;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                name = ""
            };
        }
    }
}
