using UnityEngine;
using UnityEngine.EventSystems;

// Paints on its painter at the tool's trigger point while it is dragged.
public class ScribbleTool : BaseTool {

    public RenderTexturePainter painterCanvas;

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData) {
        base.OnDragTool(drag, eventData);
        painterCanvas.Drawing(Camera.main.WorldToScreenPoint(drag.triggerPoint));
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData) {
        base.OnDragToolEnd(drag, eventData);
        painterCanvas.EndDraw();
    }
}
