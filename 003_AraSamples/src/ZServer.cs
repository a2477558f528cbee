/*
 * Sends server calls through KServer's manager in three variants that differ in failure handling.
 * Call shows an error dialog and closes the waiting mask, CallWithoutMask shows the dialog but
 * leaves the mask alone, and CallWithoutDialog only forwards the result. Each completion stamps
 * KServer.lastCall. A synchronous exception passes (-1, empty string) to the callback and triggers
 * ReLogin, except for Heart in the two quieter variants. The Invok variants pass a new
 * CzfRequest's Complate as the callback and return the request, and a coroutine sends Heart every
 * 60 seconds.
 */
using UnityEngine;

public class ZServer : MonoBehaviour {
    public static ZServer instance;
    Coroutine heartTask;
    public bool isDebug = false;

	void Awake () {
        instance = this;
	}

    public void StartHeartTask() {
        // Stopping any running loop first keeps a single heartbeat even when this method is called
        // again.
        if (heartTask != null)
            StopCoroutine(heartTask);
        heartTask = StartCoroutine (HeartTask());
	}

	System.Collections.IEnumerator HeartTask() {
		while (true) {
			//没有UI知道有心跳
			CallWithoutMask ("Heart", HeartCB, null);
			// A realtime wait, so the 60-second interval does not depend on Time.timeScale.
			yield return new WaitForSecondsRealtime (60);
		}
	}

	void HeartCB(int arg1, object arg2) {}

	public CzfRequest Invok(string method, params object[] parameters) {
		CzfRequest request = new CzfRequest (method);
        request.method = method;
		Call (method, request.Complate, parameters);
		return request;
	}

    public void Call(string methodName, System.Action<int, object> callback, params object[] parameters) {
		if (isDebug)
			Debug.Log ("Call:" + methodName);
		try {
            CzfSingleton<KServer>.current.manager.Call(methodName, (arg1, arg2) => {
                CzfSingleton<KServer>.current.lastCall = System.DateTime.Now;
                // A non-zero first argument counts as failure; arg2 becomes the dialog text, or a
                // fixed fallback when it is null.
                if (arg1 != 0) {   //请求发送失败
                    Debug.LogError("调用" + methodName + "失败 " + arg1 + "    " + arg2);
                    ZUITool.instance.DialogOpen(arg2 == null ? "未知错误" : arg2.ToString());
                    
                }
                
                if (callback != null)
                {
                    // The callback still runs on failure, and the mask closes only after the
                    // callback has handled the result.
                    callback(arg1, arg2);
                }
                ZUITool.instance.CloseWaitingMask();
            }, parameters);
		} catch(System.Exception err) {
            Debug.LogError(err.ToString());
			if (callback != null)
				callback (-1, string.Empty);
			// Here any exception thrown while sending forces a relogin, with no exemption by
			// method name.
			CzfSingleton<KServer>.current.ReLogin ();
		}
	}

    public CzfRequest InvokWithoutDialog(string method, params object[] parameters)
    {
        CzfRequest request = new CzfRequest(method);
        CallWithoutDialog(method, request.Complate, parameters);
        return request;
    }

    public void CallWithoutDialog(string methodName, System.Action<int,object> callback, params object[] parameters) {
		if (isDebug)
			Debug.Log ("CallWithoutDialog:" + methodName);
		try {
            CzfSingleton<KServer>.current.manager.Call(methodName, (arg1, arg2) => {
                CzfSingleton<KServer>.current.lastCall = System.DateTime.Now;
                if (callback != null)
                {
                    callback(arg1, arg2);
                }
            }, parameters);
		} catch {
			if(callback != null)
				callback(-1, string.Empty);
			// Heart is exempt, so a failed heartbeat send does not force a relogin.
			if (methodName != "Heart")
                CzfSingleton<KServer>.current.ReLogin();
		}
    }

    public CzfRequest InvokWithoutMask(string method, params object[] parameters)
    {
        CzfRequest request = new CzfRequest(method);
        CallWithoutMask(method, request.Complate, parameters);
        return request;
    }

    public void CallWithoutMask(string methodName, System.Action<int, object> callback, params object[] parameters)
    {
        if (isDebug)
            Debug.Log("CallWithoutMask:" + methodName);
        try
        {
            CzfSingleton<KServer>.current.manager.Call(methodName, (arg1, arg2) => {
                CzfSingleton<KServer>.current.lastCall = System.DateTime.Now;
                if (arg1 != 0)
                {   //请求发送失败
                    // Unlike Call, this variant never closes the waiting mask, which lets the
                    // heartbeat run without touching it.
                    ZUITool.instance.DialogOpen(arg2 == null ? "未知错误" : arg2.ToString());
                }
                if (callback != null)
                {
                    callback(arg1, arg2);
                }
            }, parameters);
        }
        catch
        {
            if (callback != null)
                callback(-1, string.Empty);
            if (methodName != "Heart")
                CzfSingleton<KServer>.current.ReLogin();
        }
    }
}
