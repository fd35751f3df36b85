/*
 * Holds the tools found under toolsPlate so that L7CleanContent can fetch tool1 to tool5 by
 * toolName. It builds lock ids and attaches a LockIcon to any tool UnlockManager reports as
 * locked. Unlocking through that icon re-enables the tool and plays a particle burst and a sound.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class L7CleanUI : UIManager
{

    public ToolsPlate toolsPlate;
    public Sprite lockSprite;

    private List<BaseTool[]> m_toolsList = new List<BaseTool[]>();

    /// <summary>
    /// Without toolsPlate no tools are stored, and every getTool call returns null.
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
        // GetComponentsInChildren is called without includeInactive, so only tools on active
        // objects are collected.
        BaseTool[] tools = toolsPlate.GetComponentsInChildren<BaseTool>();
        AddTools(tools);
    }

    public string get2ndToolLockId(BaseTool obj)
    {
        // Both lock ids start with level5_. The second-tool id uses the GameObject name, and the
        // first-tool id uses toolName.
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
    /// Searches the stored arrays in order and returns the first exact, case-sensitive toolName
    /// match, or null.
    /// </summary>
    public BaseTool getTool(string toolName)
    {
        foreach (var toolList in this.m_toolsList)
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

    public void lockTool(BaseTool tool, string toolLockId, StoreManager.MiniStoreType shopType)
    {
        UnlockManager.UnLockTime lockTime = UnlockManager.UnLockTime.UnLockInTime;
        // Nothing is added when the id is no longer locked.
        if (UnlockManager.instance.Islocked(lockTime, toolLockId, shopType))
        {
            tool.SetLocked();
            LockIcon icon = tool.gameObject.AddComponent<LockIcon>();
            icon.unlockTime = lockTime;
            icon.lockSprite = lockSprite;
            icon.id = toolLockId;
            icon.isLocked = true;
            icon.lockImgPos = new Vector3(30, -30);
            icon.shopType = shopType;
            // The handler captures tool, so each icon unlocks the tool it was added to.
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
        // A tool that is still masked stays undraggable after the unlock.
        if (maskTemp != null && maskTemp.gameObject.active)
        {
            lockIcon.GetComponent<UGUIDrag>().enabled = false;
        }
    }
}
