/*
 * Sends HTTP requests to paths under mainAddress with Unity's WWW inside coroutines and hands
 * results back through callbacks or CzfRequest objects. Form posts and callback-style JSON posts
 * decode the reply into a Hashtable and pass it through CommonCallback, which raises a dialog on
 * failure. Call packs method, parameters, timestamp and a callback marker under key names from
 * proto, serializes them with zipLv, and posts them to rpc; CallTask decodes the reply into an
 * error code and first result. Notice, version and error-log calls are plain GETs.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainServer : MonoBehaviour
{
    public string mainAddress = "http://cdn.game.example:8001/";

    public CzfProtocol proto;

    public bool debug;
    public bool useJson;

    /// <summary>
    /// Compression level given to both the request writer in Call and the reply reader in CallTask,
    /// so the two ends of one call use the same value.
    /// </summary>
    private int zipLv;

    /// <summary>
    /// A null table means the transport failed, and a missing code reads as -1, so any reply
    /// without code 0 opens a dialog with its msg or a default text; the callback runs in every
    /// case and receives null on failure.
    /// </summary>
    private void CommonCallback(Hashtable ht, Action<Hashtable> callback)
    {
        if (ht == null)
        {
            ZUITool.instance.DialogOpen("网络连接失败");
            callback(ht);
            return;
        }
        int code = ht.GetVal<int>("code", -1);
        if (code != 0)
        {
            ZUITool.instance.DialogOpen(ht.GetVal<string>("msg", "未知错误"));
        }
        callback(ht);
    }

    /// <summary>
    /// The reply is only logged and parsed when a callback was given; a transport error goes to
    /// CommonCallback as a null table so the callback still runs.
    /// </summary>
    private IEnumerator CommonRequest(Action<Hashtable> callback, WWWForm form, string subUrl)
    {
        if (debug)
        {
            Debug.Log("[http form]\nrequest:" + mainAddress + subUrl + "\n");
        }
        var request = new WWW(mainAddress + subUrl, form);
        yield return request;
        if (callback != null)
        {
            if (debug)
            {
                Debug.Log("[http form]\nresponse code:" + (request.error) + "\nresponse text:" + (request.text) + "\n");
            }
            if (request.error != null)
            {
                CommonCallback(null, callback);
                yield break;
            }

            var ht = request.text.JsonToHashtable();
            CommonCallback(ht, callback);
        }
    }

    /// <summary>
    /// The post table is serialized to JSON and sent as UTF-8 bytes. Unlike CommonRequest, a
    /// transport error here only opens the dialog and returns without invoking the callback.
    /// </summary>
    private IEnumerator CommonRequestJson(Action<Hashtable> callback, Hashtable post, string subUrl)
    {
        string postJson = post.ToLitJson();
        if (debug)
        {
            Debug.Log("[http json]\nrequest:" + mainAddress + subUrl + "\n" + postJson + "\n");
        }

        var bytes = System.Text.Encoding.UTF8.GetBytes(postJson);
        var request = new WWW(mainAddress + subUrl, bytes);
        yield return request;
        if (callback != null)
        {
            if (debug)
            {
                Debug.Log("[http json]\nresponse code:" + (request.error) + "\nresponse text:" + (request.text) + "\n");
            }
            if (request.error != null)
            {
                ZUITool.instance.DialogOpen("网络连接失败");
                yield break;
            }

            var ht = request.text.JsonToHashtable();
            CommonCallback(ht, callback);
        }
    }

    /// <summary>
    /// Completes a CzfRequest instead of calling a delegate: transport errors complete it with -2
    /// and the error text, and successful replies complete it with 0.
    /// </summary>
    private IEnumerator CommonRequestJson(CzfRequest czfRequest, Hashtable post, string subUrl)
    {
        string postJson = post.ToLitJson();
        if (debug)
        {
            Debug.Log("[http json]\nrequest:" + mainAddress + subUrl + "\n" + postJson + "\n");
        }

        var bytes = System.Text.Encoding.UTF8.GetBytes(postJson);
        var request = new WWW(mainAddress + subUrl, bytes);
        yield return request;

        if (czfRequest != null)
        {
            if (debug)
            {
                Debug.Log("[http json]\nresponse code:" + (request.error) + "\nresponse text:" + (request.text) + "\n");
            }
            if (request.error != null)
            {
                ZUITool.instance.DialogOpen("网络连接失败");
                czfRequest.Complate(-2, "网络连接失败");
                yield break;
            }

            // Replies that are exactly the JSON string OK, null, true or false are not parsed; the
            // request completes with 0 and a null payload.
            if (request.text != "\"OK\"" && request.text != "null" && request.text != "true" && request.text != "false")
            {
                var ht = request.text.JsonToHashtable();
                czfRequest.Complate(0, ht);
            }
            else
            {
                czfRequest.Complate(0, null);
            }
        }
    }

    /// <summary>
    /// The coroutine is started and the CzfRequest returned at once, so the caller attaches to it
    /// while the request is still in flight; the request is labelled with its full URL.
    /// </summary>
    public CzfRequest MatchFight(int userId, string type)
    {
        string subUrl = "user/matching";
        var czfRequest = new CzfRequest(mainAddress + subUrl);
        Hashtable post = new Hashtable();
        post.Add("userid", userId);
        post.Add("type", type);
        StartCoroutine(CommonRequestJson(czfRequest, post, subUrl));

        return czfRequest;
    }

    public CzfRequest StopMatchFight(int userId, string type)
    {
        string subUrl = "user/cancel_matching";
        var czfRequest = new CzfRequest(mainAddress + subUrl);
        Hashtable post = new Hashtable();
        post.Add("userid", userId);
        post.Add("type", type);
        StartCoroutine(CommonRequestJson(czfRequest, post, subUrl));

        return czfRequest;
    }

    public CzfRequest MatchFightHert(int userId)
    {
        string subUrl = "user/check_matching";
        var czfRequest = new CzfRequest(mainAddress + subUrl);
        Hashtable post = new Hashtable();
        post.Add("userid", userId);
        StartCoroutine(CommonRequestJson(czfRequest, post, subUrl));

        return czfRequest;
    }


    /// <summary>
    /// Invok and InvokWithoutError differ only in which CzfRequest completion method receives the
    /// RPC result; here the request is labelled with the method name.
    /// </summary>
    public CzfRequest Invok(string method, params object[] parameters)
    {
        var czfRequest = new CzfRequest(method);
        Call(method, czfRequest.Complate, parameters);

        return czfRequest;
    }

    public CzfRequest InvokWithoutError(string method, params object[] parameters)
    {
        var czfRequest = new CzfRequest(method);
        Call(method, czfRequest.ComplateNoError, parameters);

        return czfRequest;
    }

    /// <summary>
    /// Every key comes from proto, so proto must be assigned before calling. The callback marker
    /// stays null when no callback is given, and the timestamp is the current local time in ticks.
    /// </summary>
    public void Call(string method, Action<int, object> callback, params object[] parameters)
    {
        Hashtable ht = new Hashtable();
        string callbackHash = null;
        if (callback != null)
        {
            callbackHash = "H";
        }

        if (method != null)
        {
            ht[proto.method] = method;
        }

        ht[proto.parameters] = parameters;

        ht[proto.timestamp] = DateTime.Now.Ticks;

        ht[proto.callback] = callbackHash;

        byte[] post;

        // The whole table is turned into bytes and the writer disposed before the request is
        // created.
        using (var outStream = new WelviTor.VelritecStreamWriter(zipLv))
        {
            post = outStream.ObjectToBytes(ht);
        }

        WWW request = new WWW(mainAddress + "rpc", post);
        StartCoroutine(CallTask(request, callback));
    }

    /// <summary>
    /// A transport error reports -2 to the callback. Otherwise the reply is read back as a
    /// Hashtable, and the callback gets its error value (1 when absent) plus the first element of
    /// its parameters array, or null when that array is missing or empty.
    /// </summary>
    private IEnumerator CallTask(WWW www, Action<int, object> callback)
    {
        Hashtable ht;
        yield return www;
        if (www.error != null)
        {
            if (callback != null)
            {
                callback(-2, "网络连接失败");
            }
            yield break;
        }
        using (var inStream = new WelviTor.VelritecStreamReader(www.bytes, zipLv))
        {
            ht = (Hashtable)inStream.ReadObject();
        }
        int error = ht.GetVal(proto.error, 1);
        object[] parameters = ht.GetVal<object[]>(proto.parameters, null);
        if (callback != null)
        {
            callback(error, parameters != null && parameters.Length > 0 ? parameters[0] : null);
        }

        yield break;
    }

    /// <summary>
    /// useJson selects a form post to login or a JSON post to user/login; both routes end in
    /// CommonCallback.
    /// </summary>
    public void Login(Action<Hashtable> callback, string account, string password, string version)
    {
        if (!useJson)
        {
            WWWForm form = new WWWForm();
            form.AddField("account", account);
            form.AddField("password", password);
            form.AddField("version", version);
            StartCoroutine(CommonRequest(callback, form, "login"));
        }
        else
        {
            Hashtable post = new Hashtable();
            post.Add("account", account);
            post.Add("password", password);
            post.Add("version", version);
            StartCoroutine(CommonRequestJson(callback, post, "user/login"));
        }
    }

    public void Register(Action<Hashtable> callback, string account, string password, string name, string version)
    {
        if (!useJson)
        {
            WWWForm form2 = new WWWForm();
            form2.AddField("account", account);
            form2.AddField("password", password);
            form2.AddField("version", version);
            form2.AddField("name", name);
            StartCoroutine(CommonRequest(callback, form2, "user/register"));
        }
        else
        {
            Hashtable post = new Hashtable();
            post.Add("account", account);
            post.Add("password", password);
            post.Add("version", version);
            post.Add("name", name);
            StartCoroutine(CommonRequestJson(callback, post, "user/register"));
        }
    }

    /// <summary>
    /// Message and stack are each cut to their first 2000 characters before sending, e.g. a
    /// 2500-character stack sends only characters 0 to 1999.
    /// </summary>
    public void ErrorLog(string msg, string stack, string userId)
    {
        if (!msg.IsNullOrEmpty() && msg.Length > 2000)
        {
            msg = msg.Substring(0, 2000);
        }

        if (!stack.IsNullOrEmpty() && stack.Length > 2000)
        {
            stack = stack.Substring(0, 2000);
        }

        StartCoroutine(ErrorLogTask(msg, stack, userId));
    }

    private IEnumerator ErrorLogTask(string msg, string stack, string userId)
    {

        // Null values become empty strings before escaping, so the query always carries all three
        // keys; the request is awaited but its result is ignored.
        string quary = "?msg={0}&stack={1}&userId={2}".CzfFormat(Uri.EscapeDataString(msg ?? string.Empty), Uri.EscapeDataString(stack ?? string.Empty), Uri.EscapeDataString(userId ?? string.Empty));
        var request = new WWW(mainAddress + "errorlog" + quary);
        yield return request;
    }

    public void GetNotic(Action<string> callback, bool flush = false)
    {
        StartCoroutine(GetNoticTask(callback, flush));
    }

    /// <summary>
    /// Errors yield an empty string. Without flush, a notice equal to the stored one also yields an
    /// empty string, so callers only see changed text; new text is stored before the callback runs.
    /// </summary>
    private IEnumerator GetNoticTask(Action<string> callback, bool flush)
    {
        var request = new WWW(mainAddress + "notice");
        yield return request;
        if (callback != null)
        {
            if (request.error != null)
            {
                callback(string.Empty);
                yield break;
            }
            if (!flush && request.text == ZUserData.instance.Notic)
            {
                callback(string.Empty);
                yield break;
            }

            ZUserData.instance.Notic = request.text;
            callback(request.text);
        }
    }

    public void GetVersion(Action<string> callback)
    {
        StartCoroutine(GetVersionTask(callback));
    }

    /// <summary>
    /// A failed request gives the callback an empty string rather than null.
    /// </summary>
    private IEnumerator GetVersionTask(Action<string> callback)
    {
        var request = new WWW(mainAddress + "version");
        yield return request;
        if (callback != null)
        {
            if (request.error != null)
            {
                callback(string.Empty);
                yield break;
            }

            callback(request.text);
        }
    }
}
