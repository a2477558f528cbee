/*
 * Main-scene entry. On enable it preloads the main widgets, opens MainWidge, marks
 * GamePara.isLogin true and starts AwakeTask. At the end of the frame, AwakeTask plays the main
 * music, closes the waiting mask and runs complateAction once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 主界面
/// </summary>
public class MainUIManager : MonoBehaviour
{
    public static Action complateAction = null;

	// Use this for initialization
	void OnEnable () {
        ZUITool.instance.uiCamera.clearFlags = CameraClearFlags.SolidColor;
        //预加载ui
        ZUITool.instance.PreLoadWidget<ShopWidget>();
        ZUITool.instance.PreLoadWidget<MainWidge>();
        ZUITool.instance.PreLoadWidget<HeroWidget>();
        ZUITool.instance.PreLoadWidget<BaseWidget>();
        ZUITool.instance.PreLoadWidget<MatchWidget>();
        ZUITool.instance.PreLoadWidget<MatchLoadingWgt>();

        ZUITool.instance.OpenWidget<MainWidge>(true);
        GamePara.isLogin = true;
        StartCoroutine(AwakeTask());
	}
    IEnumerator AwakeTask()
    {
        // The music and mask change wait until the first frame has rendered.
        yield return new WaitForEndOfFrame();
        ZSoundTool.instance.PlayMusic("main",ZSoundTool.SoundType.ui);
        ZUITool.instance.CloseWaitingMask();

        if (complateAction != null)
        {
            complateAction();
            // Clearing the static action makes it run once rather than on every later enable.
            complateAction = null;
        }
    }
}
