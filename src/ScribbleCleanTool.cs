using UnityEngine;
using UnityEngine.EventSystems;

// Paints (or wipes, as each painter's isErase says) on each of its painters at the tool's trigger point while it is dragged.
public class ScribbleCleanTool : BaseTool {

    public RenderTexturePainter[] painterCanvas;

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData) {
        base.OnDragTool(drag, eventData);
        Vector3 screenPos = Camera.main.WorldToScreenPoint(drag.triggerPoint);
        foreach (RenderTexturePainter painter in painterCanvas) {
            painter.Drawing(screenPos);
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData) {
        base.OnDragToolEnd(drag, eventData);
        foreach (RenderTexturePainter painter in painterCanvas) {
            painter.EndDraw();
        }
    }
}
