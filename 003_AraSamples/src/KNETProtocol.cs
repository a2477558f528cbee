using System.Collections;
using UnityEngine;

/// <summary>
/// Handlers for server push messages. Coin and gem pushes overwrite fields of the cached user
/// Hashtable in place. CloseCon shows the message, marks the session logged out, closes the socket,
/// and returns to the login scene.
/// </summary>
public class KNETProtocol : CzfProtocol
{
	public void EndFight(Hashtable ht)
	{
		FightController.current.Stop(ht);
	}
	
	public void RefreshMailCount(int count)
	{

	}

	public void RefreshCoin(int coin)
	{
		Hashtable ht = ZUserData.instance.GetUser();
		ht["coin"] = coin;
	}

	public void RefreshGem(int gem)
	{
		Hashtable ht = ZUserData.instance.GetUser();
		ht["gem"] = gem;
	}

	public void CloseCon(string msg)
	{
		ZUITool.instance.DialogOpen(msg);
		GamePara.isLogin = false;
		KServer.current.manager.client.Close();
		KLaunch.instance.LoadLevel("loginScene");
		if(ZWidget<BaseWidget>.instance != null)
			ZWidget<BaseWidget>.instance.Close();
	}
}
