/*
 * Registers the tools found under the tool plate, looks them up by toolName, and locks tools whose
 * unlock state is still locked. A lock gets a LockIcon, and when that icon reports an unlock,
 * particles and a sound play and the tool is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class L1DecorationUI : UIManager {

	public Sprite lockSprite;

	public ToolsPlate toolsPlate;
	private List<BaseTool[]> m_toolsList = new List<BaseTool[]>();
    protected override void Start()
    {
		if (toolsPlate != null) {
			initTools();
		}
    }
	
	#region Menu ToolsManager
	private void initTools() {
		BaseTool[] selfBaseTools = toolsPlate.GetComponentsInChildren<BaseTool>();
		AddTools(selfBaseTools);
	}

	public string get2ndToolLockId(BaseTool obj){
		return "level1_2nd_"+obj.name;
	}
	public string getToolLockId(BaseTool tool){
		return "level1_1st_"+tool.toolName;
	}

	private void AddTools(BaseTool[] tools) {
		m_toolsList.Add(tools);
	}

	/// <summary>
	/// Searches every registered group and returns the first tool whose toolName matches, or null
	/// if none does.
	/// </summary>
	public BaseTool getTool(string toolName) {
		foreach (BaseTool[] tools in m_toolsList) {
			foreach (BaseTool tool in tools) {
				if(tool.toolName.Equals(toolName)) {
					return tool;
				}
			}
		}
		return null;
	}

	//timing
	public void lockTool(BaseTool tool,string toolLockId,StoreManager.MiniStoreType shopType){

		// Lock state is always checked with the timed unlock rule. Unlocked tools are left as they
		// are.
		UnlockManager.UnLockTime timetime = UnlockManager.UnLockTime.UnLockInTime;
		if(UnlockManager.instance.Islocked(timetime,toolLockId,shopType)){
			tool.SetLocked();
			LockIcon lockicon = tool.gameObject.AddComponent<LockIcon>();
			lockicon.unlockTime = timetime;
			lockicon.lockSprite = lockSprite;
			lockicon.id = toolLockId;
			lockicon.isLocked = true;
			lockicon.lockImgPos = new Vector2(30f,-30f);
			lockicon.shopType = shopType;
			// When the icon unlocks, particles are played at its position under "/Content" and the
			// tool is switched back to unlocked.
			lockicon.UnlockedAction += (LockIcon icon)=>{
				Unlocked(icon);
				tool.SetUnlocked ();
			};

		}
	}

	private void Unlocked(LockIcon lockIcon){
		GameObject ps = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/particles_dress1"));
		ps.transform.SetParent(GameObject.Find("/Content").transform, false);
		ps.transform.position = lockIcon.transform.position;
		AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol+"/UI/shiny",1,0);
	}
	#endregion
}
