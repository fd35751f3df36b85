using UnityEngine;
using UnityEngine.EventSystems;

// Paints on each of its painters at the tool's trigger point while it is dragged.
public class MakeupTool1 : BaseTool {

    public RenderTexturePainter[] painterCanvas;

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData) {
        base.OnDragTool(drag, eventData);
        Transform pos = drag.triggerPos == null ? drag.dragTarget : drag.triggerPos;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(pos.position);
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
