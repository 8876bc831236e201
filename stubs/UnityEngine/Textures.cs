// Stand-in for the Unity engine (UnityEngine): textures, render textures, Graphics.Blit, materials, text and font assets, Resources.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine;

public class Texture : Object
{
    public int width, height;
    Color[] px;
    public Color[] pixels { get => px ??= new Color[width * height]; internal set => px = value; }
    internal Color Get(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
    internal void Put(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
}

public class Texture2D : Texture
{
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
    public void SetPixels(int x, int y, int w, int h, Color[] colors)
    {
        for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) Put(x + i, y + j, colors[j * w + i]);
    }
    public void ReadPixels(Rect r, int dx, int dy)
    {
        var s = RenderTexture.active;
        if (s == null) return;
        int x0 = (int)r.x, y0 = (int)r.y;
        for (int j = 0; j < (int)r.height; j++)
            for (int i = 0; i < (int)r.width; i++)
                if (x0 + i < s.width && y0 + j < s.height && x0 + i >= 0 && y0 + j >= 0) Put(dx + i, dy + j, s.Get(x0 + i, y0 + j));
    }
    /// <summary>
    /// Empty here, since writes land straight in pixels; in Unity, Apply uploads the pixel changes
    /// to the GPU.
    /// </summary>
    public void Apply() { }
}

public class RenderTexture : Texture
{
    public static RenderTexture active;
    public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    public void Release() { pixels = null; }
}

public static class Graphics
{
    /// <summary>
    /// A null dest only records a full-screen texture draw; otherwise pixels are copied with
    /// nearest sampling and multiplied by the material's colour, where Unity runs the material's
    /// shader.
    /// </summary>
    public static void Blit(Texture src, RenderTexture dest, Material mat = null)
    {
        if (dest == null) { GUI.drawn.Add("Texture " + GUI.N(src) + " " + GUI.R(new Rect(0, 0, Screen.width, Screen.height))); return; }
        if (src == null) return;
        var tint = mat != null ? mat.color : Color.white;
        for (int y = 0; y < dest.height; y++)
            for (int x = 0; x < dest.width; x++)
                dest.Put(x, y, src.Get(x * src.width / dest.width, y * src.height / dest.height) * tint);
    }
}

public class Material : Object
{
    public Texture mainTexture;
    public Color color = Color.white;
    public Material() { }
    public Material(Material m) { name = m.name; mainTexture = m.mainTexture; color = m.color; }
}

public class TextAsset : Object { public string text; }
public class Font : Object { }

public static class Resources
{
    static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

    public static Object Load(string path)
    {
        var full = Path.Combine(Root, path);
        var dir = Path.GetDirectoryName(full);
        if (!Directory.Exists(dir)) return null;
        return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full))
            .OrderBy(f => f).Select(Make).FirstOrDefault(o => o != null);
    }
    public static T Load<T>(string path) where T : Object => Load(path) as T;

    public static Object[] LoadAll(string path)
    {
        var dir = Path.Combine(Root, path);
        if (!Directory.Exists(dir)) return new Object[0];
        return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f).Select(Make).Where(o => o != null).ToArray();
    }
    public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path).OfType<T>().ToArray();

    static int Be(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

    static Object Make(string f)
    {
        string n = Path.GetFileNameWithoutExtension(f);
        switch (Path.GetExtension(f).ToLowerInvariant())
        {
            case ".txt": return new TextAsset { name = n, text = File.ReadAllText(f) };
            case ".ttf": case ".otf": return new Font { name = n };
            // Only the width and height from a PNG header are read and the pixels stay blank,
            // while a JPEG becomes 1x1; Unity decodes the image.
            case ".png": case ".jpg": case ".jpeg":
                var b = File.ReadAllBytes(f);
                bool png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
                return new Texture2D(png ? Be(b, 16) : 1, png ? Be(b, 20) : 1) { name = n };
            // No audio samples are loaded, only a length.
            case ".wav": case ".ogg":
                var c = new AudioClip { name = n };
            var w = File.ReadAllBytes(f);
            int rate = 0, i = 12, z;
            for (; i + 8 <= w.Length && (z = BitConverter.ToInt32(w, i + 4)) >= 0; i += 8 + z + (z & 1))
            {
                string id = System.Text.Encoding.ASCII.GetString(w, i, 4);
                if (id == "fmt " && i + 20 <= w.Length) rate = BitConverter.ToInt32(w, i + 16);
                if (id == "data" && rate > 0) { c.length = (float)z / rate; break; }
            }
            return c;
        }
        return null;
    }
}
