/*
 * Fills attachment points with child objects. Each Mount names a parent Transform and gives either
 * a prefab to instantiate or a bundle name for an effect built through ZResTool. Load runs from
 * Awake unless autoLoad is off; it builds every mount's child and records it by mount id so the
 * indexer can return it. UnLoad clears the points and forgets the records.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 挂载了他的预设会加载所有的mount
/// </summary>
public class CzfPrefab : CzfMonoBehaviour
{
    //挂载点
    public Mount[] mounts;

    //这个预设是否已经加载
    public bool loaded;

    //启用debug会增加消耗
    public bool debug;

    //如果关闭，则可以由脚本来手动load
    public bool autoLoad = true;

    /// <summary>
    /// Children created by LoadMount, keyed by Mount.id; a repeated id keeps only the last child.
    /// </summary>
    Dictionary<string, CzfPrefab> _dict = new Dictionary<string, CzfPrefab>();

    void Awake()
    {
        if (autoLoad)
        {
            Load();
        }
    }

    /// <summary>
    /// 根据指定挂载点，创建挂接的预设
    /// </summary>
    [ContextMenu("Load")]
    public void Load()
    {
        if (debug)
        {
            Debug.Log("Load");
        }
        _dict.Clear();
        if (mounts != null && mounts.Length > 0)
        {
            for (int i = 0; i < mounts.Length; i++)
            {
                LoadMount(mounts[i]);
            }
        }
        // loaded is set only in play mode, so running Load from the context menu outside play
        // leaves it false.
        if (Application.isPlaying)
        {
            loaded = true;
        }
    }

    /// <summary>
    /// 根据id获取挂载点
    /// </summary>
    public Mount GetMount(string name)
    {
        // Linear search by id. An unknown id logs an error and returns null, so callers must check
        // the result.
        foreach (var item in mounts)
        {
            if (item.id == name)
            {
                return item;
            }
        }
        Debug.LogError("不存在的mount:" + name);
        return null;
    }

    /// <summary>
    /// 挂载一个新的预设到指定挂载点
    /// </summary>
    public void LoadMount(Mount mount)
    {
        if (debug)
        {
            Debug.Log("LoadMount");
        }
        mount.pos.ClearChildren();
        CzfPrefab go;
        // A non-empty bundleName takes priority over prefab. A RectTransform point gets a UI
        // effect and any other point gets a fight effect. A CzfPrefab is added to the effect so
        // that both branches produce the same type.
        if (mount.bundleName != null && mount.bundleName != string.Empty)
        {
            UIParticalEffect obj;
            if (mount.pos is RectTransform)
            {
                obj = ZResTool.instance.CreateEffect(mount.bundleName, mount.pos, mount.pos.position, 0, false, "Default");
            }
            else
            {
                obj = ZResTool.instance.CreateFightEffect(mount.bundleName, mount.pos, mount.pos.position, 0, false, "Default");
            }
            go = obj.gameObject.AddComponent<CzfPrefab>();
        }
        else
        {
            go = Instantiate(mount.prefab);
        }
        // With worldPositionStays set to false, the child keeps its local values; zeroing
        // localPosition then puts it exactly on the point.
        go.transform.SetParent(mount.pos, false);
        go.transform.SetLayer(mount.pos.gameObject.layer);
        go.transform.localPosition = Vector3.zero;
        _dict[mount.id] = go;
    }

    /// <summary>
    /// 卸载
    /// </summary>
    [ContextMenu("UnLoad")]
    public void UnLoad()
    {
        _dict.Clear();
        if (mounts != null && mounts.Length > 0)
        {
            for (int i = 0; i < mounts.Length; i++)
            {
                mounts[i].pos.ClearChildren();
            }
        }
    }

    /// <summary>
    /// 挂载预设到指定挂载点
    /// </summary>
    public CzfPrefab this[string id]
    {
        get
        {
            // An id with no recorded child returns null instead of throwing. The setter registers
            // or replaces an entry without creating anything.
            if (_dict.ContainsKey(id))
            {
                return _dict[id];
            }
            return null;
        }
        set
        {
            _dict[id] = value;
        }
    }
}
/// <summary>
/// 挂载点
/// </summary>
[System.Serializable]
public class Mount
{
    //挂载点的唯一id
    public string id;

    //挂载点
    public Transform pos;

    //挂接的预设
    public CzfPrefab prefab;

    //如果设置了，则会忽略pre预设，并用指定bundle资源创建挂接预设
    public string bundleName;
}
