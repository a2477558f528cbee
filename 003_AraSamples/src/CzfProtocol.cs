/*
 * Holds the fixed byte keys that CzfNetManager uses in message Hashtables (parameters 0, method 1,
 * callback 2, error 3, timestamp 4). Its public methods are targets of the manager's reflective
 * dispatch by method name, with SyncCallBack as the default. lastRecive stores the newest
 * timestamp per method to drop stale messages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CzfProtocol : MonoBehaviour
{
    /// <summary>
    /// 同步方法调用
    /// </summary>
    public event CzfEvent<Hashtable> OnSyncCallBack;

    /// <summary>
    /// 事件方法调用
    /// </summary>
    public event CzfEvent<Hashtable> OnEventSyncCallBack;

    /// <summary>
    /// The keys are read-only properties, so both sides of the protocol see fixed values.
    /// </summary>
    byte _parameters = 0;
    public byte parameters
    {
        get
        {
            return _parameters;
        }
    }

    byte _method = 1;
    public byte method
    {
        get
        {
            return _method;
        }
    }

    byte _callback = 2;
    public byte callback
    {
        get
        {
            return _callback;
        }
    }
    byte _error = 3;
    public byte error
    {
        get
        {
            return _error;
        }
    }

    byte _timestamp = 4;
    public byte timestamp
    {
        get
        {
            return _timestamp;
        }
    }

    /// <summary>
    /// 默认调用的方法
    /// </summary>
    public string defaultMrthod = "SyncCallBack";

    /// <summary>
    /// CzfNetManager only updates existing entries, so a method is filtered for staleness only once
    /// a key for it is put here.
    /// </summary>
    public Dictionary<string, long> lastRecive = new Dictionary<string, long>(); 

    /// <summary>
    /// Reached by reflection with a parameters array holding one Hashtable.
    /// </summary>
    public void SyncCallBack(Hashtable ht)
    {
        if (OnSyncCallBack != null)
        {
            OnSyncCallBack(ht);
        }
    }

    public void EventSync(Hashtable ht)
    {
        if (OnEventSyncCallBack != null)
        {
            OnEventSyncCallBack(ht);
        }
    }
}
