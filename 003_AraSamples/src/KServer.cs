/*
 * Handles login and registration, connects to the game server, and keeps a session alive. Login or
 * Register stores the credentials and sends them through mainServer. LoginCallback reads the
 * result, records userId, and connects manager to the returned host and port. When the socket
 * opens, ServerOpen sends MLogin, loads the user data, invokes the caller's callback, and starts a
 * 60-second heartbeat. ReLogin reuses the stored credentials.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class KServer : CzfSingleton<KServer> 
{
	public CzfNetManager manager;
	public CzfNetManager fightServer;
	public MainServer mainServer;
	public bool useIPV6;
	public void ReLogin()
	{
		// Masks are cleared first so that the mask opened by Login is the only one left, and
		// ReLoginCallBack closes it on success.
		ZUITool.instance.CloseAllWaitingMask();
		Login(account, password, ReLoginCallBack);
	}

	void ReLoginCallBack(int arg1, object arg2)
	{
		if(arg1 == 0)
		{
			ZUITool.instance.CloseWaitingMask();
		}
	}
	[NonSerialized]
	public string openid;
	[NonSerialized]
	public string openkey;
	[NonSerialized]
	public int userId;
	string account;
	string password;

	Action<int, object> login_callback;
	Coroutine heartTask;

	[NonSerialized]
	public DateTime lastCall = new DateTime (0);

	public void Login(string account, string password, Action<int, object> callback)
	{
		ZUITool.instance.OpenWaitingMask();
		this.account = account;
		this.password = password;

		mainServer.Login(
			(ht)=>
			{
				LoginCallback(ht, callback);
			},
			account,
			password,
			GamePara.VERSION
		);
	}

	public void Register(string account, string password, string name, Action<int, object> callback)
	{
		this.account = account;
		this.password = password;

		mainServer.Register(
			(ht)=>
			{
				LoginCallback(ht, callback);
			},
			account,
			password,
			name,
			GamePara.VERSION
		);
	}

	void LoginCallback(Hashtable ht, Action<int, object> callback)
	{
		if(ht != null)
		{
			int code = HashtableTool.GetVal<int>(ht, "code");
			// A nonzero code is passed to the caller with the full Hashtable, and no connection is
			// attempted.
			if(code != 0)
			{
				ZUITool.instance.CloseWaitingMask();
				callback(code, ht);
				return;
			}
			userId = HashtableTool.GetVal<int>(ht, "userid");
			BuglyAgent.SetUserId(userId.ToString());
			// Check and Connect to Server
			useIPV6 = false;
			string ipHost;
			int ipPort;
			if (useIPV6)
			{
				ipHost = HashtableTool.GetVal<string>(ht, "ipv6host");
				ipPort = HashtableTool.GetVal<int>(ht, "ipv6port");
			}
			else
			{
				string ip = HashtableTool.GetVal<string>(ht, "server");
				// "server" must look like "h:8000", which gives host "h" and port 8000. Without a
				// colon, indexing [1] throws IndexOutOfRangeException.
				ipHost = ip.Split(':')[0];
				ipPort = Convert.ToInt32(ip.Split(':')[1]);
			}
			// The callback is kept in a field because it runs later, from ServerOpen, once user
			// data has loaded.
			login_callback = callback;
			// Unsubscribing first means repeated logins still leave ServerOpen registered only
			// once.
			manager.OnOpen -=ServerOpen;
			manager.OnOpen +=ServerOpen;
			if(manager.Connect ( ipHost, ipPort)!=0)
			{
				ZUITool.instance.CloseWaitingMask();
				ZUITool.instance.DialogOpen ("建立连接失败 2");
			}
		}
		else
		{	
			ZUITool.instance.CloseWaitingMask();
			ZUITool.instance.DialogOpen ("建立连接失败 1");
			callback(-1, null);
		}
	}

	void ServerOpen(CzfNetClient client)
	{
		// MLogin carries the userId from the login reply. The caller's callback fires only after
		// LoadData completes.
		ZServer.instance.Call ("MLogin", (arg1, arg2) =>
			{
				if(arg1 == 0)
				{
					ZUserData.LastLogin (account, password);
					Hashtable ht = arg2 as Hashtable; 
					if (ht != null) {
						ZUserData.instance.SetUser (ht);
						if(NewGuiderController.current != null)
						{
							NewGuiderController.current.StartGuider();
						}
					}
					// LoadData runs even when the reply is not a Hashtable, so the stored user may
					// then stay unchanged.
					ZUserData.instance.LoadData ((arg11, arg21) =>
						{
							if(login_callback != null)
								login_callback(arg11, arg21);
						});
					if (heartTask != null)
						StopCoroutine(heartTask);
					heartTask = StartCoroutine(HeartTask());
				}
				else
				{
					ZUITool.instance.CloseWaitingMask();
					ZUITool.instance.DialogOpen (arg2.ToString ());
				}
			},  userId);
	}

	IEnumerator HeartTask()
	{
		while(true)
		{
			// A failed heartbeat shows no dialog and is simply retried on the next cycle.
			ZServer.instance.CallWithoutDialog("Heart", (arg1, arg2) =>
			{
				if(arg1 == 0)
				{
					Hashtable ht = (Hashtable)arg2;
					ZUserData.instance.onLineCount = HashtableTool.GetVal<int>(ht, "online_count");
					ZUserData.instance.notices = HashtableTool.GetValList<Hashtable>(ht, "global_notices");
					if(ZWidget<MainWidge>.instance != null && ZWidget<MainWidge>.instance.gameObject.activeSelf)
					{
						ZWidget<MainWidge>.instance.OnLinePlayer(ZUserData.instance.onLineCount);
						// The marquee is reset and refilled with every current notice, so repeated
						// heartbeats do not accumulate duplicate messages.
						ZWidget<MainWidge>.instance.noticeMarquee.Init();
						for(int i=0; i<ZUserData.instance.notices.Count; i++)
							ZWidget<MainWidge>.instance.noticeMarquee.AddMessage(HashtableTool.GetVal<string>(ZUserData.instance.notices[i], "content"));
					}
				}
			});
			yield return new WaitForSeconds(60);
		}
	}
}
