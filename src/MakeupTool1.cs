// Paints on each of its painters at the tool's trigger point while it is dragged, as ScribbleCleanTool does.
public class MakeupTool1 : ScribbleCleanTool {
}
