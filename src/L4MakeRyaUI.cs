/*
 * Gathers the BaseTool components under the main and secondary tool plates at Start and answers
 * name lookups from the level content. On the secondary plate, each odd-indexed tool is checked
 * with UnlockManager. If it is locked, it gets a LockIcon whose unlock action re-enables the tool
 * and plays particles and a sound.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 大衣柜场景UI
/// </summary>
public class L4MakeRyaUI : UIManager
{
    public ToolsPlate toolsPlate;
    public ToolsPlate toolsPlate2nd;
    public Sprite lockSprite;
    /// <summary>
    /// One array per plate, in the order the plates were added: main first, secondary second.
    /// </summary>
    List<BaseTool[]> m_toolsList = new List<BaseTool[]>();
    protected override void Start()
    {
        if (toolsPlate != null)
        {
            initTools();
        }
        if (toolsPlate2nd != null)
        {
            init2ndTools();
        }
    }

    private void initTools()
    {
        BaseTool[] tools = toolsPlate.GetComponentsInChildren<BaseTool>();
        AddTools(tools);
    }


    private void init2ndTools()
    {
        BaseTool[] tools = toolsPlate2nd.GetComponentsInChildren<BaseTool>();
        //工具清单加入管理器
        AddTools(tools);
        for (int i = 0; i < tools.Length; i++)
        {
            // Tools at indices 1, 3, 5 and so on are lock candidates; even-indexed tools stay
            // free.
            if (i % 2 == 1)
            {
                lockTool(tools[i], get2ndToolLockId(tools[i]), StoreManager.MiniStoreType.DECORATION);
            }
        }
    }

    public string get2ndToolLockId(BaseTool obj)
    {
        // The lock id is built from the GameObject name, while getToolLockId uses toolName.
        return "level4_2nd_" + obj.name;
    }

    public string getToolLockId(BaseTool tool)
    {
        return "level4_1st_" + tool.toolName;
    }

    /// <summary>
    /// 加入工具列表
    /// </summary>
    /// <param name="tools"></param>
    private void AddTools(BaseTool[] tools)
    {
        m_toolsList.Add(tools);
    }

    /// <summary>
    /// 名称取工具
    /// </summary>
    /// <param name="toolName"></param>
    /// <returns></returns>
    public BaseTool getTool(string toolName)
    {
        // Returns the first tool whose toolName matches, searching the main plate before the
        // secondary one, or null if none matches.
        foreach (BaseTool[] bts in m_toolsList)
        {
            foreach (BaseTool tool in bts)
            {
                if (tool.toolName.Equals(toolName))
                    return tool;
            }
        }
        return null;
    }
    public void lockTool(BaseTool tool, string toolLockId, StoreManager.MiniStoreType shopType)
    {
        UnlockManager.UnLockTime unlockTime = UnlockManager.UnLockTime.UnLockInTime;
        if (UnlockManager.instance.Islocked(unlockTime, toolLockId, shopType))
        {
            tool.SetLocked();
            LockIcon lcIcon = tool.gameObject.AddComponent<LockIcon>();
            lcIcon.unlockTime = unlockTime;
            lcIcon.lockSprite = lockSprite;
            lcIcon.id = toolLockId;
            lcIcon.isLocked = true;
            // Offset of the lock image on the tool.
            lcIcon.lockImgPos = new Vector2(30, -30);
            lcIcon.shopType = shopType;
            lcIcon.UnlockedAction += (LockIcon icon) =>
            {
                tool.SetUnlocked();
                Unlocked(icon);
            };
        }
    }
    //解锁
    void Unlocked(LockIcon lockIcon)
    {
        GameObject particles = GameObject.Instantiate(Resources.Load<GameObject>(GameData.Instance.projectPrivateSymbol + "/particles_dress1"));
        particles.transform.SetParent(GameObject.Find("/Content").transform, false);
        particles.transform.position = lockIcon.transform.position;
        //播放音效
        AudioManager.Instance.PlaySoundEffect(GameData.Instance.projectPrivateSymbol + "/UI/shiny");
        Transform lockImg = lockIcon.transform.Find("Mask");
        // If the Mask child is still active after unlocking, dragging stays off.
        if (lockImg != null && lockImg.gameObject.active)
        {
            //限制拖动
            lockIcon.GetComponent<UGUIDrag>().enabled = false;
        }
    }
}
