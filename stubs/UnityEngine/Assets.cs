// Stand-in for the Unity engine (UnityEngine): assets. Texture2D keeps real pixels and reads and
// writes real PNG files (through the StbImage packages); the other assets are plain holders.
using System;
using System.IO;
using System.Text;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(byte[] data) { this.data = data; }
        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color(0.804f, 0.804f, 0.804f, 1);
        }

        /// <summary>
        /// Coordinates outside the texture are always clamped to the edge here. Unity clamps or
        /// repeats them by the texture's wrap mode, and its default mode repeats.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        /// <summary>The pixels of a smaller copy: each side halved miplevel times.</summary>
        public Color[] GetPixels(int miplevel)
        {
            int w = Math.Max(1, width >> miplevel), h = Math.Max(1, height >> miplevel);
            var result = new Color[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++) result[y * w + x] = pixels[(y << miplevel) * width + (x << miplevel)];
            return result;
        }
        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than the size of data available");
            pixels = (Color[])colors.Clone();
        }
        /// <summary>
        /// Does nothing here, since pixels are read straight from the array. In Unity, changes made
        /// with SetPixel or SetPixels reach the GPU only when Apply is called.
        /// </summary>
        public void Apply() { }

        /// <summary>Reads from the screen, which this engine does not draw: a plain grey picture.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = false)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.gray);
        }

        /// <summary>PNG bytes, rows from the top as PNG keeps them (Unity's rows start at the bottom).</summary>
        public byte[] EncodeToPNG() => Encode((w, ms) => w.WritePng(TopDownRGBA(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms));

        /// <summary>JPEG bytes at the given quality (1 to 100), rows from the top.</summary>
        public byte[] EncodeToJPG(int quality = 75) =>
            Encode((w, ms) => w.WriteJpg(TopDownRGBA(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality));

        static byte[] Encode(Action<ImageWriter, MemoryStream> write)
        {
            using var ms = new MemoryStream();
            write(new ImageWriter(), ms);
            return ms.ToArray();
        }

        byte[] TopDownRGBA()
        {
            var rgba = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 4;
                    rgba[i] = c.r; rgba[i + 1] = c.g; rgba[i + 2] = c.b; rgba[i + 3] = c.a;
                }
            return rgba;
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            width = img.Width; height = img.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = (y * width + x) * 4;
                    pixels[(height - 1 - y) * width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                }
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, name = texture.name };
    }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, object> props = new System.Collections.Generic.Dictionary<string, object>();
        public Material() { }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Color GetColor(string prop) => props.TryGetValue(prop, out var v) ? (Color)v : Color.white;
        public void SetColor(string prop, Color c) => props[prop] = c;
        public void SetFloat(string prop, float f) => props[prop] = f;
        public Texture GetTexture(string prop) => props.TryGetValue(prop, out var v) ? (Texture)v : null;
        public void SetTexture(string prop, Texture t) => props[prop] = t;
    }

    public class Mesh : Object { }

    public class AudioClip : Object
    {
        /// <summary>Seconds that the clip plays; a blank placeholder plays for one second.</summary>
        public float length { get; set; } = 1f;
    }
}
