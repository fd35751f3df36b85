/*
 * Drawing maps a screen point to pixel coordinates of a 128-pixel texture, rebuilds the pen mask
 * when its size or texture changes, and stamps along the stroke into a CPU pixel array that is
 * then uploaded to the texture. Each stamp blends the pen colour, a rainbow hue or the matching
 * source pixel over the existing pixels by alpha, while erasing only lowers alpha. EndDraw ends
 * the stroke, so the next point starts a new one instead of joining the last.
 */
using System;
using UnityEngine;

// Paints on the CPU into its own texture. Its canvas is CanvasSize x CanvasSize world units centred on its position.
public class RenderTexturePainter : MonoBehaviour {

    public enum PaintType { Scribble, DrawLine, DrawColorfulLine }

    public PaintType paintType = PaintType.Scribble;
    public Texture2D penTex;
    public Color penColor = Color.white;
    public float brushScale = 1f;
    public bool isErase;
    // Scribble strokes reveal this picture (penColor when none); ShowScribbleComplete shows all of it.
    public Texture2D sourceTexture;
    public const float CanvasSize = 2f;
    const int TexSize = 128;
    // Diameter in pixels of the round pen used when penTex is null.
    const int PenSize = 32;

    /// <summary>
    /// Created fully transparent by the renderTexture getter; Drawing and ShowScribbleComplete go
    /// through that getter before touching _tex or _pixels.
    /// </summary>
    Texture2D _tex;
    Color[] _pixels;
    bool _drawing;
    /// <summary>
    /// _hue stays in [0,1) and advances with the distance drawn; only DrawColorfulLine uses it.
    /// </summary>
    float _lx, _ly, _hue;
    /// <summary>
    /// The pen's alpha mask, _pw by _ph; _penFrom records which penTex it was built from.
    /// </summary>
    float[] _pen;
    Texture2D _penFrom;
    int _pw, _ph;

    public Texture2D renderTexture {
        get {
            if (_tex == null) {
                _tex = new Texture2D(TexSize, TexSize, TextureFormat.RGBA32, false);
                _pixels = new Color[TexSize * TexSize];
                _tex.SetPixels(_pixels);
                _tex.Apply();
            }
            return _tex;
        }
    }

    public void Drawing(Vector3 screenPos) {
        Texture2D tex = renderTexture;
        Vector3 w = Camera.main.ScreenToWorldPoint(screenPos);
        // Example: a point 0.5 world units right of the centre gives (0.5 / 2 + 0.5) * 128 = 96.
        float x = ((w.x - transform.position.x) / CanvasSize + 0.5f) * tex.width;
        float y = ((w.y - transform.position.y) / CanvasSize + 0.5f) * tex.height;
        UpdatePen();
        if (!_drawing) {
            _drawing = true;
            Stamp(x, y);
        }
        else {
            // Successive points of a stroke are joined by stamps a quarter pen apart.
            float dx = x - _lx, dy = y - _ly, len = (float)Math.Sqrt(dx * dx + dy * dy);
            // The step is a quarter of the pen's smaller side, at least one pixel. For example, a
            // 32-pixel pen and a 20-pixel move give a step of 8 and n = 3 stamps.
            int n = Math.Max(1, (int)Math.Ceiling(len / Math.Max(1f, Math.Min(_pw, _ph) / 4f)));
            for (int i = 1; i <= n; i++) {
                // The hue moves by len / 256 over the whole segment, so 256 pixels of stroke go
                // once around the colour wheel.
                _hue = (_hue + len / n / 256f) % 1f;
                Stamp(_lx + dx * i / n, _ly + dy * i / n);
            }
        }
        _lx = x;
        _ly = y;
        tex.SetPixels(_pixels);
        tex.Apply();
    }

    public void EndDraw() {
        _drawing = false;
    }

    public void ShowScribbleComplete() {
        Texture2D tex = renderTexture;
        if (sourceTexture == null) return;
        for (int y = 0; y < tex.height; y++)
            for (int x = 0; x < tex.width; x++)
                _pixels[y * tex.width + x] = sourceTexture.GetPixel(x * sourceTexture.width / tex.width, y * sourceTexture.height / tex.height);
        tex.SetPixels(_pixels);
        tex.Apply();
    }

    // The pen's alpha mask at its current size: penTex scaled by brushScale, or a round pen.
    void UpdatePen() {
        int pw = Math.Max(1, (int)((penTex != null ? penTex.width : PenSize) * brushScale));
        int ph = Math.Max(1, (int)((penTex != null ? penTex.height : PenSize) * brushScale));
        // The mask is rebuilt only when the size or the pen texture changes, so most calls return
        // here.
        if (_pen != null && pw == _pw && ph == _ph && _penFrom == penTex) return;
        _pw = pw; _ph = ph; _penFrom = penTex;
        _pen = new float[pw * ph];
        Color[] src = penTex != null ? penTex.GetPixels() : null;
        for (int j = 0; j < ph; j++)
            for (int i = 0; i < pw; i++) {
                // u and v run from -1 to 1 across the pen; the round pen keeps the cells inside
                // the unit circle.
                float u = (i + 0.5f) / pw * 2 - 1, v = (j + 0.5f) / ph * 2 - 1;
                // penTex is sampled nearest-neighbour at the scaled size, and only its alpha is
                // kept.
                _pen[j * pw + i] = src != null ? src[j * penTex.height / ph * penTex.width + i * penTex.width / pw].a : (u * u + v * v <= 1 ? 1 : 0);
            }
    }

    void Stamp(float cx, float cy) {
        int w = _tex.width, h = _tex.height;
        // Centres the pen on the point; pen pixels that fall off the texture or have zero alpha
        // are skipped.
        int x0 = (int)Math.Floor(cx - _pw / 2f), y0 = (int)Math.Floor(cy - _ph / 2f);
        Color pen = paintType == PaintType.DrawColorfulLine ? Hue(_hue, penColor.a) : penColor;
        for (int j = 0; j < _ph; j++) {
            int y = y0 + j;
            if (y < 0 || y >= h) continue;
            for (int i = 0; i < _pw; i++) {
                int x = x0 + i;
                float a = _pen[j * _pw + i];
                if (x < 0 || x >= w || a <= 0) continue;
                Color d = _pixels[y * w + x];
                if (isErase) {
                    // Erasing scales alpha by 1 - a and leaves the colour as it is; a pen pixel of
                    // full alpha clears the pixel.
                    _pixels[y * w + x] = new Color(d.r, d.g, d.b, d.a * (1 - a));
                    continue;
                }
                Color s = paintType == PaintType.Scribble && sourceTexture != null
                    ? sourceTexture.GetPixel(x * sourceTexture.width / w, y * sourceTexture.height / h) : pen;
                // Source-over blending: source alpha 0.5 over destination alpha 0.5 gives 0.5 +
                // 0.5 * 0.5 = 0.75.
                float sa = s.a * a, oa = sa + d.a * (1 - sa);
                _pixels[y * w + x] = oa <= 0 ? new Color(0, 0, 0, 0) : new Color((s.r * sa + d.r * d.a * (1 - sa)) / oa,
                    (s.g * sa + d.g * d.a * (1 - sa)) / oa, (s.b * sa + d.b * d.a * (1 - sa)) / oa, oa);
            }
        }
    }

    static Color Hue(float h, float a) {
        // Maps h in [0,1) to a fully saturated hue: 0 gives red, 1/3 green and 2/3 blue.
        return new Color(Math.Clamp(Math.Abs(h * 6 - 3) - 1, 0f, 1f), Math.Clamp(2 - Math.Abs(h * 6 - 2), 0f, 1f),
            Math.Clamp(2 - Math.Abs(h * 6 - 4), 0f, 1f), a);
    }
}
