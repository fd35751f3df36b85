/*
 * Keeps the tools found under the tools plate at Start, and the level script looks them up by
 * toolName. It also builds lock ids for tools and, for any tool UnlockManager reports as locked,
 * attaches a LockIcon whose unlock callback unlocks the tool and plays particles and a sound.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class L5MakeAdrUI : UIManager {

    public ToolsPlate toolsPlate;
    public Sprite lockSprite; 

    List<BaseTool[]> m_toolsList = new List<BaseTool[]> ();
    protected override void Start ()
    {
        if (toolsPlate != null) {
            initTools ();
        }
    }

    void initTools ()
    {
        BaseTool[] tools = toolsPlate.GetComponentsInChildren<BaseTool> ();
        AddTools (tools);
    }

    public string get2ndToolLockId(BaseTool obj){
        return "level5_2nd_" + obj.name;
    }

    public string getToolLockId(BaseTool tool){
        return "level5_1st_" + tool.toolName;
    }

    private void AddTools (BaseTool[] tools)
    {
        m_toolsList.Add (tools);
    }

    /// <summary>
    /// Returns the first tool across all registered arrays whose toolName matches, or null when
    /// none does.
    /// </summary>
    public BaseTool getTool (string toolName)
    {
        foreach (BaseTool[] tools in m_toolsList) {
            foreach (BaseTool tool in tools) {
                if (tool.toolName.Equals (toolName))
                    return tool;
            }
        }
        return null;
    }

    /// <summary>
    /// Only tools that UnlockManager reports as locked get marked and given a LockIcon, with the
    /// icon offset (30, -30) from the tool.
    /// </summary>
    public void lockTool (BaseTool tool, string toolLockId, StoreManager.MiniStoreType shopType)
    {        
        UnlockManager.UnLockTime unlockTime = UnlockManager.UnLockTime.UnLockInTime;
        if (UnlockManager.instance.Islocked (unlockTime, toolLockId, shopType)) {
            tool.SetLocked ();
            LockIcon icon = tool.gameObject.AddComponent<LockIcon> ();
            icon.unlockTime = unlockTime;
            icon.lockSprite = lockSprite;
            icon.id = toolLockId;
            icon.isLocked = true;
            icon.lockImgPos = new Vector3 (30f, -30f, 0);
            icon.shopType = shopType;
            icon.UnlockedAction += delegate(LockIcon obj) {
                tool.SetUnlocked ();
                Unlocked (obj);
            };
        }
    }

    private void Unlocked (LockIcon lockIcon)
    {
        GameObject go = (GameObject) Instantiate (Resources.Load (GameData.Instance.projectPrivateSymbol +"/particles_dress1"));
        go.transform.SetParent (GameObject.Find ("/Content").transform, false);
        go.transform.position = lockIcon.transform.position;

        AudioManager.Instance.PlaySoundEffect (GameData.Instance.projectPrivateSymbol + "/UI/shiny", 1f, 0f, true);

        // A tool unlocked while its Mask child is still active keeps its drag off, so unlocking
        // does not skip the tool order.
        Transform maskTransfrom = lockIcon.transform.Find ("Mask");
        if (maskTransfrom != null && maskTransfrom.gameObject.active) {
            lockIcon.GetComponent<UGUIDrag> ().enabled = false;
        }
    }
}
