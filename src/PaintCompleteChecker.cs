using System;
using UnityEngine;

// Share of its canvas (the painter's, RenderTexturePainter.CanvasSize square, centred on its position) covered by strokes, on a grid.
public class PaintCompleteChecker : MonoBehaviour {

    const float Size = RenderTexturePainter.CanvasSize;
    const int GridSize = 64;
    // World units; the default matches the painter's round pen at brushScale 1.
    public float brushRadius = 0.25f;

    bool[] _cells;
    int _covered;
    bool _drawing;
    float _lx, _ly;

    public float Progress {
        get { return _cells == null ? 0f : _covered / (float)_cells.Length; }
    }

    public void Drawing(Vector3 screenPos) {
        Vector3 w = Camera.main.ScreenToWorldPoint(screenPos);
        float x = w.x - transform.position.x, y = w.y - transform.position.y;
        if (!_drawing) {
            _drawing = true;
            _lx = x;
            _ly = y;
        }
        Cover(_lx, _ly, x, y);
        _lx = x;
        _ly = y;
    }

    public void EndDraw() {
        _drawing = false;
    }

    public void Reset() {
        _cells = null;
        _covered = 0;
        _drawing = false;
    }

    // Marks the cells whose centre lies within brushRadius of the segment a-b (canvas-centred coordinates).
    void Cover(float ax, float ay, float bx, float by) {
        const int n = GridSize;
        if (_cells == null) _cells = new bool[n * n];
        float c = Size / n, r = brushRadius;
        int i0 = Cell(Math.Min(ax, bx) - r), i1 = Cell(Math.Max(ax, bx) + r);
        int j0 = Cell(Math.Min(ay, by) - r), j1 = Cell(Math.Max(ay, by) + r);
        float dx = bx - ax, dy = by - ay, l2 = dx * dx + dy * dy;
        for (int j = j0; j <= j1; j++)
            for (int i = i0; i <= i1; i++) {
                if (_cells[j * n + i]) continue;
                float px = (i + 0.5f) * c - Size / 2 - ax, py = (j + 0.5f) * c - Size / 2 - ay;
                float t = l2 > 0 ? Math.Clamp((px * dx + py * dy) / l2, 0f, 1f) : 0f;
                float ex = px - t * dx, ey = py - t * dy;
                if (ex * ex + ey * ey <= r * r) {
                    _cells[j * n + i] = true;
                    _covered++;
                }
            }
    }

    static int Cell(float v) {
        return Math.Clamp((int)Math.Floor((v + Size / 2) / Size * GridSize), 0, GridSize - 1);
    }
}
