using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 装扮数据存储系统
/// </summary>
public class DressData
{
    private static DressData m_instance = null;
    private Dictionary<string, int> _data = new Dictionary<string, int>();

    /// <summary>
    /// 访问方法
    /// </summary>
    public static DressData Instance
    {
        get
        {
            // Created lazily and filled with defaults, so getdata never runs on an empty,
            // uninitialised store.
            if (m_instance == null)
            {
                m_instance = new DressData();
                m_instance.initData();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_isdefaultdata"></param>
    public void initData(bool _isdefaultdata = true)
    {
        // With false the store is left empty, so every getdata returns 255 until setData is
        // called.
        _data.Clear();
        if (_isdefaultdata)
        {
            //设置默认装扮
            defaultdata();
        }
    }

    /// <summary>
    /// 设置默认装扮
    /// </summary>
    void defaultdata()
    {
        //设置眼镜
        setData("eyelens", 0);
        //设置鞋子
        setData("shoes", 0);
    }

    /// <summary>
    /// 取装扮数据
    /// </summary>
    /// <param name="type">装扮类型</param>
    /// <returns></returns>
    public int getdata(string type)
    {
        if (_data.ContainsKey(type))
        {
            return _data[type];
        }
        // 255 means "not set"; callers compare against it.
        return 255;
    }

    /// <summary>
    /// 设置装扮数据
    /// </summary>
    /// <param name="type">装扮类型</param>
    /// <param name="index">装扮索引</param>
    public void setData(string type, int index)
    {
        // Re-setting a type overwrites it; a type is never added twice.
        if (_data.ContainsKey(type))
        {
            _data[type] = index;
        }
        else
        {
            _data.Add(type, index);
        }
    }
}
