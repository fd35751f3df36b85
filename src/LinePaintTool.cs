/*
 * Draws lines on a RenderTexturePainter with a dragged tool. Each drag start pushes the brush
 * settings to the canvas, and every drag update passes the screen point of the tool's trigger
 * point. Drag end closes the stroke.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画线工具
/// </summary>
public class LinePaintTool : BaseTool {

    [Space,Header("LinePaint Tool")]
    public RenderTexturePainter painterCanvas;
    public Color PenColor;
    public Texture2D _penTex;
    public bool isColorful;

    public float _penScale = 1f;
    protected override void Start() {
        base.Start();
    }

    protected override void OnDragToolBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData) {

        base.OnDragToolBegin(drag, eventData);
        // In colorful mode the pen color is not pushed, so the canvas keeps whatever penColor it
        // already had.
        if (isColorful) {
            painterCanvas.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
        }
        else {
            painterCanvas.paintType = RenderTexturePainter.PaintType.DrawLine;
            ChangeColor(PenColor);
        }
        painterCanvas.brushScale = _penScale;
        painterCanvas.penTex = _penTex;
        painterCanvas.isErase = false;
        m_OnToolStart.Invoke();
    }

    protected override void OnDragTool(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData) {

        base.OnDragTool(drag, eventData);

        Transform pos = m_drag.triggerPos == null ? m_drag.dragTarget : m_drag.triggerPos;
        painterCanvas.Drawing(Camera.main.WorldToScreenPoint(pos.position));

    }

    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData) {

        base.OnDragToolEnd(drag, eventData);

        painterCanvas.EndDraw();

    }

    /// <summary>
    /// Also stores the color, so the next non-colorful drag start applies it again.
    /// </summary>
    public void ChangeColor(Color color) {

        PenColor = color;

        painterCanvas.penColor = PenColor;
    }
}
