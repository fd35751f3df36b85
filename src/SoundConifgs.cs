/*
 * Resource paths for UI and tool sound clips, all under the DUG1002 folder that GameData also
 * returns as its project symbol. They have the same form as the path PlayAudio in GamePageManager
 * passes to Resources.Load.
 */
using UnityEngine;

public class SoundConifgs {

	public const string Sound_Pop_Up_Open = "DUG1002/UI/pop_up_open";
	public const string Sound_Pop_Up_Close = "DUG1002/UI/pop_up_close";
	public const string Sound_ClickBtn = "DUG1002/UI/button";

	public const string Sound_Camera = "DUG1002/UI/camera4";

	public const string Sound_ToolFinish = "DUG1002/UI/shiny";
	public const string Sound_LevelFinish = "DUG1002/UI/magicfinish";
    public const string Sound_LevelFailed = "DUG1002/UI/Menu_FailError09";

	public const string Sound_RopeSwing = "DUG1002/UI/RopeSwing";
	public const string Sound_Heart = "DUG1002/UI/heart";

    public const string Sound_Button = "DUG1002/UI/button36";
    public const string Sound_SelectTool = "DUG1002/Tools/button36";
    public const string Sound_HdfxPopup = "DUG1002/Tools/hd_fx_sys_popup";
    public const string Sound_Didi = "DUG1002/Tools/didi";
    public const string Sound_Blanket = "DUG1002/Tools/blanket";
}
