/*
 * An RPC layer over a CzfNetClient. Call builds a Hashtable keyed by CzfProtocol's byte keys
 * (method, parameters, timestamp, callback name), serializes it with VelritecStreamWriter and
 * sends it. When a callback is given, it is stored under a generated name, and a reply whose
 * method field equals that name invokes the callback. Any other reply is dispatched by reflection
 * to a public method of proto with the same name. A coroutine fails callbacks that wait more than
 * 10 seconds.
 */
using UnityEngine;
using System.Collections;
using WelviTor;
using System.Collections.Generic;
using System;
using System.Net.Sockets;
using UnityEngine.EventSystems;

public class CzfNetManager : MonoBehaviour
{
    public CzfNetClient client;

    public CzfProtocol proto;

    public  bool debug = false;

    public  bool debugRec = false;

    public bool debugFrame = false;

    public int zipLv;

    int callbackIndex = 0;

    /// <summary>
    /// Time.time at registration, read by CheckTimeOut.
    /// </summary>
    private Dictionary<string, float> callbackCreateTimes = new Dictionary<string, float>();

    Dictionary<string, Action<int, object>> callbacks = new Dictionary<string, Action<int, object>>();

    public event CzfEvent<CzfNetManager, int, object> OnError;

    public event CzfEvent<CzfNetClient> OnClose;

    public event CzfEvent<CzfNetClient> OnOpen;

    public int Connect(string host, int port)
    {
        return client.Connect(host, port);
    }
    
    /// <summary>
    /// The returned request completes through Complate, so a nonzero code also opens a dialog; the
    /// request can be yielded in a coroutine.
    /// </summary>
    public CzfRequest Invok(string method, params object[] parameters)
    {
        var req = new CzfRequest(method);
        Call(method, req.Complate, parameters);
        return req;
    }

    public int Call(string method, params object[] parameters)
    {
        return Call(method, null, parameters);
    }

    public int Call(string method, Action<int, object> callback, params object[] parameters)
    {
        var ht = new Hashtable();


        string callbackName = null;
        if (callback != null)
        {
            // Example: method "Login" with index 5 gives "CALLBACK_Login_5".
            callbackName = "CALLBACK_" + method + "_" + callbackIndex;
            callbackIndex++;
            //方法超过正常调用次数，只用来绑定回调函数，这样就不会与真实函数重复
            if (callbackIndex == int.MaxValue)
            { 
                callbackIndex = 0; 
            }
            callbacks[callbackName] = callback;
            callbackCreateTimes[callbackName] = Time.time;
        }
        // A null method leaves the key out; the debug log below then shows the call only when
        // debugFrame is set.
        if (method != null)
        {
            ht[proto.method] = method;
        }
        ht[proto.parameters] = parameters;
        ht[proto.timestamp] = DateTime.Now.Ticks;
        ht[proto.callback] = callbackName;
        byte[] bytes;
        using (var wStream = new VelritecStreamWriter(zipLv))
        {
            bytes = wStream.ObjectToBytes(ht);
        }
        //调试输出
        if (debugRec && (debugFrame || method != null))
        {
            Debug.Log("Send:" + method + "\n" + ht.ToJson());
        }
        client.Send(bytes);

        // Returns the serialized size, not a status.
        return bytes.Length;
    }
    
    void Start()
    {
        client.OnRecive += ReciveData;
        client.OnClose += delegate (CzfNetClient target)
        {
            if (debug)
            {
                Debug.Log(StringTool.CzfFormat("connect close ({0}:{1})", client.host, client.port));
            }
            if(OnClose != null)
            {
                OnClose(target);
            }
        };
        // Open and close from the client are logged and re-raised as this manager's events.
        client.OnOpen += delegate (CzfNetClient target)
        {
            if (debug)
            {
                Debug.Log(StringTool.CzfFormat("connect open ({0}:{1})", client.host, client.port));
            }
            if (OnOpen != null)
            {
                OnOpen(target);
            }
        };
        StartCoroutine(CheckTimeOut());
    }

    /// <summary>
    /// Runs once per second. At most one expired entry is handled per pass, because the loop breaks
    /// before removing (a Dictionary cannot change during enumeration). Three callbacks expiring
    /// together are cleared over three seconds. Entries whose names contain "Heart" are removed
    /// without calling back; others get code -999.
    /// </summary>
    IEnumerator CheckTimeOut()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            string outTimeMethod = null;

            foreach (var method in callbacks.Keys)
            {
                float time;
                if (callbackCreateTimes.TryGetValue(method, out time) && (Time.time - time) > 10)
                {
                    //如果不是心跳就回调
                    if (!method.Contains("Heart"))
                    {
                        callbacks[method](-999 ,"调用服务器超时\n"+method);
                    }
                    outTimeMethod = method;
                    break;
                }
            }
            if (!string.IsNullOrEmpty(outTimeMethod))
            {
                callbacks.Remove(outTimeMethod);
                callbackCreateTimes.Remove(outTimeMethod);
            }
        }
    }

    void ReciveData(CzfNetClient client, byte[] bytes)
    {
        Hashtable ht;
        using (var rStream = new VelritecStreamReader(bytes, zipLv))
        {
            if (debugRec)
            {
                rStream.OnError += (Exception e) => { Debug.LogError("read error : " + e.ToString()); };
            }
            // A reply whose payload is not a Hashtable makes this cast throw.
            ht = (Hashtable)rStream.ReadObject();
        }
        //调试输出
        string method = ht.GetVal(proto.method, proto.defaultMrthod);
        if (debugRec)
        {
            if (debugFrame || method != proto.defaultMrthod)
            {
                Debug.Log("Recive:" + method + "\n" + ht.ToJson());
            }
        }

        // A missing error key counts as error 1, so replies must carry 0 to count as success.
        var error = ht.GetVal(proto.error, (int)1);
        var parameters = ht.GetVal(proto.parameters, (object[])null);
        var timestamp = ht.GetVal(proto.timestamp, (long)0);
        if (callbacks.ContainsKey(method))
        {
            if (parameters != null && parameters.Length > 0)
            {
                // Only the first parameter is passed to a callback.
                callbacks[method](error, parameters[0]);
            }
            else
            {
                callbacks[method](error, null);
            }
            callbacks.Remove(method);
            callbackCreateTimes.Remove(method);
        }
        else
        {
            // Only methods that already have an entry in lastRecive are filtered. A timestamp not
            // newer than the stored one drops the message, and OnError is skipped too.
            if (proto.lastRecive.ContainsKey(method))
            {
                if (timestamp <= proto.lastRecive[method]) {
                    return;
                }
                else
                {
                    proto.lastRecive[method] = timestamp;
                }
            }
            var mi = proto.GetType().GetMethod(method);
            if (mi != null)
            {
                // The parameters array becomes the argument list, so its count and types must
                // match the target. For example, "SyncCallBack" with [ht] calls SyncCallBack(ht).
                mi.Invoke(proto, parameters);
            }
        }
        if (error != 0 && OnError != null)
        {
            // Raised for any nonzero error, after the callback or the proto method has run.
            OnError(this, error, parameters != null && parameters.Length > 0 ? parameters[0] : null);
        }
    }

}

/// <summary>
/// Yieldable in a coroutine until Complate or ComplateNoError marks it complete.
/// </summary>
public class CzfRequest : CustomYieldInstruction
{
    public int code;

    public object data;

    public bool complate = false;

    public string method;
    public event CzfEvent<int, object> OnComplate;

    public CzfRequest(string method)
    {
        this.method = method;
    }

    public void Complate(int code, object data)
    {
        this.code = code;
        this.data = data;
        complate = true;
        if (code != 0)
        {
            ZUITool.instance.DialogOpen(Convert.ToString(data));
        }
        if (OnComplate != null)
            OnComplate(code, data);
    }

    /// <summary>
    /// Like Complate but never opens the error dialog.
    /// </summary>
    public void ComplateNoError(int code, object data)
    {
        this.code = code;
        this.data = data;
        complate = true;
        if (OnComplate != null)
            OnComplate(code, data);
    }

    public override bool keepWaiting
    {
        get { return !complate; }
    }

}
/// <summary>
/// Waits on another request's completion flag, for code holding only a CzfRequest.
/// </summary>
public class CzfYield : CustomYieldInstruction {

    public CzfRequest req;

    public CzfYield(CzfRequest req)
    {
        this.req = req;
    }
    
    public override bool keepWaiting
    {
        get
        {
            return !req.complate;
        }
    }
}
