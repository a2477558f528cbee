/*
 * Base component for anything that syncs. Subclasses override GetVsyncData to build upload tables,
 * SetVsyncData and SetVsyncEvent to apply received ones, and DestoryMyself to control how they are
 * removed. The id is created lazily from the Unity instance ID unless it is set.
 */
using System.Collections;
using UnityEngine;

public class CzfVsyncAble : MonoBehaviour
{
    private string _id;
    public string id
    {
        get
        {
            if (_id == null)
            {
                // Instance IDs are only unique within one running session, which is why the sync
                // key also carries netId.
                _id = GetInstanceID().ToString();
            }

            return _id;
        }
        set
        {
            _id = value;
        }
    }

    public int templateIndex;

    public VsyncType vsyncType;

    public virtual void SetVsyncEvent(Hashtable ht)
    {
    }

    public virtual System.Collections.Hashtable GetVsyncData()
    {
        return new System.Collections.Hashtable();
    }

    public virtual void SetVsyncData(System.Collections.Hashtable ht)
    {
    }
    public virtual void CreateVsync(System.Collections.Hashtable ht)
    {
    }

    public virtual void SetUpDown(VsyncType type)
    {
        vsyncType = type;
    }

    /// <summary>
    /// 自行销毁 如果有特效、动画可播放结束再销毁
    /// </summary>
    public virtual void DestoryMyself()
    {
        if (gameObject != null)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
