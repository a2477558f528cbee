/*
 * KLaunch persists across scenes, starts the login scene through a loading scene, and sets up
 * crash reporting. After resume, it probes the server with a heartbeat and logs in again if there
 * is no reply within a second. SerOrder copies its order field into the Renderer's sortingOrder
 * every frame, and does so in the editor too.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class SerOrder : MonoBehaviour
{
	public int order;

	private Renderer myRenderer;

	void Update()
	{
		if (myRenderer == null)
		{
			myRenderer = GetComponent<Renderer>();
		}

		myRenderer.sortingOrder = order;
	}
}

public class KLaunch : MonoBehaviour 
{
	public static KLaunch instance;
	public void LoadLevel(string levelName)
	{
		// The target scene name is stored statically before the loading scene is loaded
		// asynchronously.
		LoadingWidget.levelName = levelName;
		SceneManager.LoadSceneAsync("loading");
	}
	void Awake()
	{
		instance = this;
		DontDestroyOnLoad (gameObject);
		Application.targetFrameRate = 60;
		// Removing the handler before adding it keeps a repeated Awake from registering
		// OnEnterGame twice.
		CheckConnect.OnEnterGame -=OnEnterGame;
		CheckConnect.OnEnterGame +=OnEnterGame;
		LoadLevel("loginScene");

		BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");
        BuglyAgent.EnableExceptionHandler();
	}

	[ContextMenu("OnEnterGame")]
	void OnEnterGame()
	{
		// Runs only for a logged-in session and is skipped in the editor.
		if(GamePara.isLogin && !Application.isEditor)
		{
			StartCoroutine(ReConnectTask());
		}
	}

	IEnumerator ReConnectTask()
	{
		ZUITool.instance.OpenWaitingMask();
		bool offLine = true;
		ZServer.instance.CallWithoutMask("Heart", (arg1, arg2) =>
		{
			if(arg1 == 0)
			{
				offLine = false;
			}
		}
		);
		// If no successful Heart reply arrives within this second, offLine stays true and a
		// relogin follows.
		yield return new WaitForSeconds(1f);
		if(offLine)
		{
			KServer.current.ReLogin();
		}
		ZUITool.instance.CloseWaitingMask();
	}
}
