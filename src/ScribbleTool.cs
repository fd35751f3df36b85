using UnityEngine;
using UnityEngine.EventSystems;

// Paints on its painter at the tool's trigger point while it is dragged.
public class ScribbleTool : BaseTool {

    public RenderTexturePainter painterCanvas;

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData) {
        base.OnDragTool(drag, eventData);
        Transform pos = drag.triggerPos == null ? drag.dragTarget : drag.triggerPos;
        painterCanvas.Drawing(Camera.main.WorldToScreenPoint(pos.position));
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData) {
        base.OnDragToolEnd(drag, eventData);
        painterCanvas.EndDraw();
    }
}
