// Stand-in for Unity (UnityEngine): textures, sprites, materials, renderers, Camera, Screen and GL (nothing is drawn).
using System;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    // Pixels are kept on the CPU; a texture loaded from a PNG reads as opaque white (its picture is not decoded).
    public class Texture2D : Texture
    {
        Color[] pixels;
        internal Color fill = Color.clear;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        Color[] Pix { get { if (pixels == null) { pixels = new Color[width * height]; Array.Fill(pixels, fill); } return pixels; } }
        internal override Object CloneAsset() { var t = (Texture2D)base.CloneAsset(); t.pixels = (Color[])pixels?.Clone(); return t; }

        public Color GetPixel(int x, int y) => Pix[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public Color[] GetPixels() => (Color[])Pix.Clone();
        public void SetPixels(Color[] colors) => Array.Copy(colors, Pix, Math.Min(colors.Length, Pix.Length));
        public void Apply() { }
        // Takes the size from the PNG header; the picture reads as opaque white.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            pixels = null; fill = Color.white;
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) => new Sprite { name = texture?.name ?? "" };
    }

    public class Material : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        internal TextAsset(string text) { this.text = text; }
        public override string ToString() => text;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    // Fixed orthographic mapping: screen = (world - camera.xy) * (Screen.height / (2 * size)) + screen centre.
    public class Camera : Behaviour
    {
        const float Size = 3.84f; // orthographic size: half the view's height in world units

        // The first active camera, else a "Main Camera" made on demand at (0, 0, -10).
        public static Camera main
        {
            get
            {
                foreach (var g in EngineHost.AllObjects(false))
                    foreach (var c in g.comps)
                        if (c is Camera cam && cam.enabled && !cam.destroyed) return cam;
                var go = new GameObject("Main Camera");
                go.transform.position = new Vector3(0, 0, -10);
                return go.AddComponent<Camera>();
            }
        }

        float Scale => Screen.height / (2 * Size);
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) * Scale + Screen.width / 2f, (p.y - c.y) * Scale + Screen.height / 2f, p.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) / Scale + c.x, (p.y - Screen.height / 2f) / Scale + c.y, p.z + c.z);
        }
    }

    public static class Screen
    {
        public static int width => 1024;
        public static int height => 768;
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1) { }
    }
}
