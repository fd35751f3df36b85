/*
 * Handles the level 3 tools. It collects the BaseTool components under toolsPlate, finds tools by
 * name and attaches a LockIcon to each tool that UnlockManager reports as locked. Lock ids are a
 * fixed prefix plus either the tool's object name or its toolName.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class L3CookUI : UIManager
{
	public ToolsPlate toolsPlate;
	public Sprite lockSprite;
	/// <summary>
	/// Each entry is one batch of tools from AddTools, and getTool searches the batches in order.
	/// </summary>
	private List<BaseTool[]> m_toolsList = new List<BaseTool[]>(); 
	protected override void Start()
	{
		if(toolsPlate != null)
		{
			initTools();
		}
	}
	
	private void initTools()
	{		
		BaseTool[] tools = toolsPlate.GetComponentsInChildren<BaseTool>();
		AddTools(tools);		
	}

	public string get2ndToolLockId(BaseTool obj)
	{
		return "level3_2nd_" + obj.name;
	}
	
	public string getToolLockId(BaseTool tool)
	{
		return "level3_1st_" + tool.toolName;
	}
	private void AddTools(BaseTool[] tools)
	{
		m_toolsList.Add(tools);
	}
	
	/// <summary>
	/// Returns the first tool whose toolName matches exactly, or null if none does.
	/// </summary>
	public BaseTool getTool(string toolName)
	{
		foreach(BaseTool[] list in m_toolsList)
		{
			foreach(BaseTool tool in list)
			{
				if(tool.toolName.Equals(toolName))
				{
					return tool;
				}
			}
		}
		return null;
	}	
	
	public void lockTool(BaseTool tool, string toolLockId, StoreManager.MiniStoreType shopType)
	{
		var unlockTime = UnlockManager.UnLockTime.UnLockInTime;
		// If the tool is not locked, nothing is added and the tool keeps its current state.
		if(UnlockManager.instance.Islocked(unlockTime, toolLockId, shopType))
		{
			tool.SetLocked();
			LockIcon lockIcon = tool.gameObject.AddComponent<LockIcon>();
			lockIcon.unlockTime = unlockTime;
			lockIcon.lockSprite = lockSprite;
			lockIcon.id = toolLockId;
			lockIcon.isLocked = true;
			lockIcon.lockImgPos = new Vector2(0,-30);
			lockIcon.shopType = shopType;
			// On unlock, particles and a sound play at the icon's position, then the tool is
			// marked unlocked.
			lockIcon.UnlockedAction += icon => {Unlocked(icon); tool.SetUnlocked();};
		}
	}
	private void Unlocked(LockIcon lockIcon)
	{
		GameObject materialUnlockParticle = GameObject.Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol+"/particles_dress1")) as GameObject;
		materialUnlockParticle.transform.SetParent(GameObject.Find("/Content").transform, false);
		materialUnlockParticle.transform.position = lockIcon.transform.position;
		AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/shiny");
	}
}
