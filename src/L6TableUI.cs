/*
 * Keeps the tools found under toolsPlate and finds them by toolName. It also builds lock ids and
 * puts a LockIcon on any tool that UnlockManager reports as locked. When such an icon unlocks, the
 * tool is unlocked again and a particle burst and a sound play at the icon.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class L6TableUI : UIManager
{
    public ToolsPlate toolsPlate;
    public Sprite lockSprite;
 
    private List<BaseTool[]> m_toolsList = new List<BaseTool[]>();
 
    /// <summary>
    /// Tools are gathered only when toolsPlate is assigned; otherwise m_toolsList stays empty and
    /// getTool always returns null.
    /// </summary>
    protected override void Start()
    {
        if (toolsPlate != null)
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
        // Built from the GameObject name, while getToolLockId uses toolName.
        string lockid = "level5_2nd_" + obj.name;
        return lockid;
    }
 
    public string getToolLockId(BaseTool tool)
    {
        string lockId = "level5_1st_" + tool.toolName;
        return lockId;
    }
 
    private void AddTools(BaseTool[] tools)
    {
        m_toolsList.Add(tools);
    }
 
    /// <summary>
    /// Linear search over every stored array; the first exact toolName match is returned, and null
    /// means no match.
    /// </summary>
    public BaseTool getTool(string toolName)
    {
        foreach(var toolList in this.m_toolsList)
        {
            foreach (var tool in toolList)
            {
                if (tool.toolName.Equals(toolName))
                {
                    return tool;
                }
            }
        }
        return null;    
    }
 
    public void lockTool(BaseTool tool, string toolLockId,StoreManager.MiniStoreType shopType)
    {
        // The same UnLockInTime value drives both the lock check and the icon's unlockTime.
        UnlockManager.UnLockTime lockTime = UnlockManager.UnLockTime.UnLockInTime;
        if (UnlockManager.instance.Islocked(lockTime, toolLockId,shopType))
        {
            tool.SetLocked();
            LockIcon icon = tool.gameObject.AddComponent<LockIcon>();
            icon.unlockTime = lockTime;
            icon.lockSprite = lockSprite;
            icon.id = toolLockId;
            icon.isLocked = true;
            icon.lockImgPos = new Vector3(30, -30);
            icon.shopType = shopType;
            icon.UnlockedAction += (LockIcon lockIcon) =>
            {
                tool.SetUnlocked();
                Unlocked(lockIcon);
            };
        }
    }

    private void Unlocked(LockIcon lockIcon)
    {
        GameObject forshow = GameObject.Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/particles_dress1")) as GameObject;
        forshow.transform.SetParent(GameObject.Find("/Content").transform, false);
        forshow.transform.position = lockIcon.transform.position;
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/shiny");
 
        Transform maskTemp = lockIcon.transform.Find("Mask");
        // A tool whose Mask child is still active stays non-draggable even after the unlock.
        if (maskTemp != null && maskTemp.gameObject.active)
        {
            lockIcon.GetComponent<UGUIDrag>().enabled = false;
        }
    }

}
