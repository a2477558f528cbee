/*
 * Keeps local and remote objects in step with the server. Objects passed to SetUpObj are polled
 * every rate seconds by SyncTask, and GetData packs each one under a key built from netId and the
 * object's id before it goes out through net. Snapshots arriving through proto's sync callback
 * reach SetData, which destroys remote objects missing from the snapshot and creates or updates
 * the rest through GetOrCreate and the factory. Events follow the same lookup path. StartSync must
 * run before anything flows, and it empties both collections.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CzfVsync : CzfSingleton<CzfVsync>
{
    public CzfProtocol proto;
    /// <summary>
    /// Prefix that SyncExt joins with each object's id, so ids from different senders do not
    /// collide.
    /// </summary>
    public string netId;
    public CzfNetManager net;
    /// <summary>
    /// Seconds between uploads; 0.05 gives about twenty sends per second.
    /// </summary>
    public float rate = 0.05f;

    //0 id
    //1 templateIndex
    const byte ID = 0;
    const byte TEMPLATE_INDEX = 1;

    private List<CzfVsyncAble> ups = new List<CzfVsyncAble>();
    /// <summary>
    /// Remote objects keyed by the combined id that SyncExt writes on the sending side.
    /// </summary>
    private Dictionary<string, CzfVsyncAble> downs = new Dictionary<string, CzfVsyncAble>();

    public bool started;

    /// <summary>
    /// 把上传对象传进来
    /// </summary>
    /// <param name="up"></param>
    public void SetUpObj(CzfVsyncAble up)
    {
        // There is no duplicate check; an object added twice produces the same key twice, and
        // Hashtable.Add in GetData throws on the second one.
        ups.Add(up);
    }

    public void RemoveUpObj(CzfVsyncAble up)
    {
        ups.Remove(up);
    }

    /// <summary>
    /// 在服务器端派发一个事件
    /// </summary>
    /// <param name="obj"></param>
    public void SendEvent(CzfVsyncAble obj, Hashtable htEvent, Action<int, object> callback)
    {
        // Stamps the sender's id and template index into the event table so the receiving side can
        // find or create the target.
        SyncExt(obj, htEvent);
        net.Call("EventSync", callback, htEvent);
    }

    public void StartSync()
    {
        // Stopping first keeps the handlers from being subscribed twice and ends any earlier
        // upload loop. It also empties ups, so objects registered before this call are dropped.
        StopSync();
        StartCoroutine(SyncTask());
        proto.OnSyncCallBack += SetData;
        proto.OnEventSyncCallBack += SetEvent;
        started = true;
    }

    public void StopSync()
    {
        ups = new List<CzfVsyncAble>();
        downs = new Dictionary<string, CzfVsyncAble>();
        transform.ClearChildren();
        StopAllCoroutines();
        proto.OnSyncCallBack -= SetData;
        proto.OnEventSyncCallBack -= SetEvent;
        started = false;
    }

    private IEnumerator SyncTask()
    {
        while (true)
        {
            yield return new WaitForSeconds(rate);
            var data = GetData();
            if (data != null)
            {
                net.Call((string)null, data);
            }

        }

    }

    private void SyncCallback(int err, Hashtable ht)
    {
        if (err == 0)
        {
            SetData(ht);
        }
    }


    protected void SetEvent(Hashtable ht)
    {
        // An event for an id that is not known yet creates the object first.
        var v = GetOrCreate(ht);
        if (v != null)
        {
            v.SetVsyncEvent(ht);
        }
    }

    protected Hashtable GetData()
    {
        Hashtable ret = new Hashtable(ups.Count + 1);

        for (int i = 0; i < ups.Count; i++)
        {
            //如果被销毁了
            if (ups[i] == null || ups[i].gameObject == null)
            {
                ups.RemoveAt(i);
                i--;
            }
            else
            {
                var data = ups[i].GetVsyncData();
                string id;
                SyncExt(ups[i], data, out id);
                ret.Add(id, data);
            }
        }

        return ret;
    }

    protected void SetData(Hashtable ht)
    {
        if (ht == null)
        {
            return;
        }

        // Ids are collected first and removed afterwards, because a Dictionary cannot be changed
        // while its keys are being enumerated.
        List<string> ids = new List<string>();

        foreach (var l in downs.Keys)
        {
            if (!ht.ContainsKey(l.ToString()))
            {
                ids.Add(l);
            }
        }

        foreach (var l in ids)
        {
            if (downs[l] != null)
            {
                downs[l].DestoryMyself();
            }
            downs.Remove(l);
        }

        foreach (string l in ht.Keys)
        {
            var val = ht.GetVal<Hashtable>(l.ToString());
            var v = GetOrCreate(val);
            if (v != null)
            {
                v.SetVsyncData(val);
            }
        }
    }

    protected CzfVsyncAble GetOrCreate(Hashtable htVal)
    {
        string id = htVal.GetVal<string>(ID);
        // Recreate when the id is new or the stored object was destroyed.
        if (!downs.ContainsKey(id) || downs[id] == null || downs[id].gameObject == null)
        {
            var v = CzfVsyncAbleFactory.current.Create(htVal.GetVal<int>(TEMPLATE_INDEX));
            if (v == null)
            {
                // An unknown template index leaves nothing stored and the update is skipped.
                return null;
            }
            v.SetUpDown(VsyncType.down);
            downs[id] = v;
        }

        if (downs[id] != null && downs[id].gameObject != null)
        {
            return downs[id];
        }

        return null;
    }

    protected void SyncExt(CzfVsyncAble obj, Hashtable h)
    {
        string id;
        SyncExt(obj, h, out id);
    }

    protected void SyncExt(CzfVsyncAble obj, Hashtable h, out string id)
    {
        // For example, netId "A" and obj.id "42" give the key "A|42".
        id = netId + "|" + obj.id;
        h[ID] = id;
        h[TEMPLATE_INDEX] = obj.templateIndex;
    }
}
