/*
 * Registers the tools found under toolsPlate as one group, looks tools up by toolName across all
 * registered groups, and attaches a LockIcon to any tool that UnlockManager reports as locked.
 * When that icon unlocks, a particle and sound play and the tool is unlocked.
 */
using UnityEngine;
using System.Collections.Generic;

public class L2ShopUIManager : UIManager
{
    public ToolsPlate toolsPlate;
    public Sprite lockSprite;

    /// <summary>
    /// Overrides the base Start without calling it; with no toolsPlate nothing is registered, and
    /// getTool then always returns null.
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
        var tools = toolsPlate.GetComponentsInChildren<BaseTool>();
        AddTools(tools);
    }

    public string get2ndToolLockId(BaseTool obj)
    {
        // Lock ids differ by tier: a second-level tool named x gets level2_2nd_x, and a
        // first-level one gets level2_1st_x.
        return "level2_2nd_" + obj.toolName;
    }

    public string getToolLockId(BaseTool tool)
    {

        return "level2_1st_" + tool.toolName;
    }

    List<BaseTool[]> m_toolsList = new List<BaseTool[]>();

    private void AddTools(BaseTool[] tools)
    {
        m_toolsList.Add(tools);
    }

    //从列表中获取工具
    public BaseTool getTool(string toolName)
    {
        // Groups are searched in the order they were added, and the first case-sensitive toolName
        // match wins.
        foreach (var item in m_toolsList)
        {
            foreach (var tool in item)
            {
                if (tool.toolName.Equals(toolName))
                {
                    return tool;
                }
            }
        }
        return null;
    }

    //lock工具
    public void lockTool(BaseTool tool, string toolLockId, StoreManager.MiniStoreType shopType)
    {
        var unlockTime = UnlockManager.UnLockTime.UnLockInTime;
        // Only locked tools are changed. Their icon is offset by (30, -30), and on unlock the
        // particle plays before tool.SetUnlocked.
        if (UnlockManager.instance.Islocked(unlockTime, toolLockId, shopType))
        {
            tool.SetLocked();

            LockIcon lockIcon = tool.gameObject.AddComponent<LockIcon>();
            lockIcon.unlockTime = unlockTime;
            lockIcon.lockSprite = lockSprite;
            lockIcon.id = toolLockId;
            lockIcon.isLocked = true;
            lockIcon.lockImgPos = new Vector3(30, -30, 0);
            lockIcon.shopType = shopType;
            lockIcon.UnlockedAction += (icon) =>
            {
                Unlocked(icon);
                tool.SetUnlocked();
            };
        }
    }

    //解锁
    void Unlocked(LockIcon lockIcon)
    {
        //生成一个粒子
        GameObject go = Instantiate<GameObject>(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/particles_dress1"));
        // The particle is parented under /Content and placed at the icon's world position.
        go.transform.SetParent(GameObject.Find("/Content").transform, false);
        go.transform.position = lockIcon.transform.position;
        //播放音效
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/shiny");
    }
}
