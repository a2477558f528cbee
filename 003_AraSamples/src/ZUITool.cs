/*
 * Central UI manager reached through the static instance, which Awake sets before configuring both
 * canvas scalers. Widgets are loaded by type through ZResTool, recorded in loadedUI and opened
 * directly or from a coroutine. UnLoadAllUI later destroys what loadedUI holds. Dialogs, the
 * new-player guide and both masks are created from Resources prefabs and parented under SCanvas.
 * The waiting mask keeps an open count, so nested open/close pairs only hide it when the last one
 * closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ZUITool : MonoBehaviour
{
    public static ZUITool instance;
    public int screenType;

    public Canvas SCanvas;//监控面板层级
    public Canvas ACanvas;//场景面板层级
    public Camera uiCamera;
    public DebugConsole console;

    private NewGuider newGuidePrefab;
    private NewGuider newGuideDialog;

    private ZWaitingMask waitingMask;
    private int waitingMaskOpenCount = 0;

    private ZLucidMask lucidMask;


    /// <summary>
    /// Measured from the ACanvas RectTransform, so the result is in canvas units after the
    /// CanvasScaler settings from SetScreenWish are applied, not raw screen pixels.
    /// </summary>
    public Vector2 GetScreenSize()
    {
        return ACanvas.GetComponent<RectTransform>().rect.size;
    }

    public void SetScreenWish()
    {
        // PreLoadWidget reads screenType, and a value of 1 makes it try the "_X" prefab variant
        // first.
        screenType = ZWidgetBaseTool.radioReal;
        var ACanvasScaler = SCanvas.GetComponent<CanvasScaler>();
        var SCanvasScaler = ACanvas.GetComponent<CanvasScaler>();
        // Both canvases get the same 1334x750 reference and, below, the same match settings, so
        // the two layers always scale identically.
        ACanvasScaler.referenceResolution = SCanvasScaler.referenceResolution = new Vector2(1334, 750);

        // Integer aspect ratio times 100, truncated: 1920x1080 gives 177 (Expand), 2340x1080 gives
        // 216 (match height), 1024x768 gives 133 (match width).
        int r = Mathf.FloorToInt(Screen.width * 100 / Screen.height);
        if (r == 177)
        {
            ACanvasScaler.screenMatchMode = SCanvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
        }
        else if (r > 177)//宽屏 目前默认16:9
        {
            ACanvasScaler.screenMatchMode = SCanvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
            ACanvasScaler.matchWidthOrHeight = SCanvasScaler.matchWidthOrHeight = 1;
        }
        else //窄屏 目前默认4:3
        {
            ACanvasScaler.screenMatchMode = SCanvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
            ACanvasScaler.matchWidthOrHeight = SCanvasScaler.matchWidthOrHeight = 0;
        }
    }

    void Awake()
    {
        instance = this;
        // Runs in Awake so the scalers are configured before other scripts build UI on these
        // canvases.
        SetScreenWish();
    }

    /// <summary>
    /// 切换场景 清理场景内的UI
    /// </summary>
    /// <param name="includeOpen">是否关闭打开的</param>
    public void UnLoadAllUI(bool includeOpen = false)
    {
        // Each removal is followed by i-- so the element that shifts into slot i is examined on
        // the next pass rather than skipped.
        for (int i = 0; i < loadedUI.Count; i++)
        {
            var wb = loadedUI[i];
            if (wb == null || wb.gameObject == null)
            {
                loadedUI.RemoveAt(i);
                i--;
                continue;
            }
            // Inactive widgets, including every widget left hidden by PreLoadWidget, are destroyed
            // whether or not includeOpen is set.
            if (!wb.gameObject.activeSelf)
            {
                wb.transform.SetParent(null);
                wb.gameObject.hideFlags = HideFlags.None;
                DestroyImmediate(wb.gameObject);
                loadedUI.RemoveAt(i);
                i--;
                continue;
            }
            // Active widgets survive a call with includeOpen false and remain in loadedUI.
            if (includeOpen)
            {
                // Close runs before destruction so ZWidgetBase.current is cleared if it points at
                // this widget.
                wb.Close();
                wb.transform.SetParent(null);
                wb.gameObject.hideFlags = HideFlags.None;
                DestroyImmediate(wb.gameObject);
                loadedUI.RemoveAt(i);
                i--;
            }
        }
    }


    public void PreLoadWidget<T>() where T : ZWidget<T>
    {
        // Skips loading when a live instance already exists, so repeated calls never create a
        // second copy.
        if (ZWidget<T>.instance == null || ZWidget<T>.instance.gameObject == null)
        {
            var name = typeof(T).Name;
            if (screenType == 1)
            {
                var n = name + "_X"; //尝试加载x结尾的副本
                // With screenType 1 a type named ShopPanel first requests "ShopPanel_X" and falls
                // back to "ShopPanel" only when that returns null.
                var w = ZResTool.instance.GetWidget(n);
                if (w == null) // 未找到 则尝试加载 原名称
                {
                    ZResTool.instance.GetWidget(name);
                }
            }
            else
            {
                ZResTool.instance.GetWidget(name);
            }

            // Records whatever ZWidget<T>.instance holds after the load call, so the loaded
            // widget's Awake must already have set it.
            loadedUI.Add(ZWidget<T>.instance);
        }
        // Runs on every call, so even an already-loaded widget ends up hidden.
        ZWidget<T>.instance.gameObject.SetActive(false);
    }
    /// <summary>
    /// Every widget loaded through this class, consumed and pruned by UnLoadAllUI.
    /// </summary>
    List<ZWidgetBase> loadedUI = new List<ZWidgetBase>();
    public void OpenWidget<T>(bool showMask = true) where T : ZWidget<T>
    {
        StartCoroutine(OpenWidgetTask<T>(showMask));
    }

    IEnumerator OpenWidgetTask<T>(bool showMask) where T : ZWidget<T>
    {
        if (showMask)
        {
            OpenWaitingMask();
        }
        // Two end-of-frame waits let the mask render before the possibly slow prefab load.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (ZWidget<T>.instance == null || ZWidget<T>.instance.gameObject == null)
        {
            // Unlike PreLoadWidget, this path never tries the "_X" variant.
            ZResTool.instance.GetWidget(typeof(T).Name);
            loadedUI.Add(ZWidget<T>.instance);
        }

        ZWidget<T>.instance.Open();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // Each OpenWaitingMask here is matched by one CloseWaitingMask, so the shared counter
        // stays balanced.
        if (showMask)
        {
            CloseWaitingMask();
        }
    }

    public void DialogOpen(string message)
    {
        Debug.Log("DialogOpen");
        ZSoundTool.instance.PlaySound("dialog_open", ZSoundTool.SoundType.ui);
        var dialogPrefab = Resources.Load<ZGameDialog>("ZDialog/Dialog");
        // A new dialog instance is created on every call; nothing here keeps a reference to it.
        ZGameDialog dialog = Instantiate(dialogPrefab);
        dialog.transform.SetParent(SCanvas.transform, false);
        dialog.Open(message);
    }

    /// <summary>
    /// 查看新手指引
    /// </summary>
    public void OpenNewGuide()
    {
        // The prefab and the instance are both cached, so later calls only reparent the same guide
        // object.
        if (newGuidePrefab == null)
        {
            newGuidePrefab = Resources.Load<NewGuider>("ZDialog/NewGuide");
        }
        if (newGuideDialog == null)
        {
            newGuideDialog = Instantiate(newGuidePrefab);
        }
        newGuideDialog.transform.SetParent(SCanvas.transform, false);
    }

    public void OpenWaitingMask()
    {
        if (waitingMask == null)
        {
            var dialogPrefab = Resources.Load<ZWaitingMask>("ZDialog/WaitingMask");
            waitingMask = Instantiate(dialogPrefab);
            waitingMask.transform.SetParent(SCanvas.transform, false);
        }
        waitingMask.gameObject.SetActive(true);
        // A count at or below zero is reset to 1 rather than incremented, so earlier surplus
        // closes cannot keep the mask hidden.
        if (waitingMaskOpenCount <= 0)
        {
            waitingMaskOpenCount = 1;
        }
        else
        {
            waitingMaskOpenCount += 1;
        }
    }

    public void CloseWaitingMask()
    {
        // Example: open, open, close leaves the count at 1 and the mask visible; a second close
        // brings it to 0 and hides it.
        waitingMaskOpenCount -= 1;
        if (waitingMaskOpenCount <= 0)
        {
            if (waitingMask != null)
                waitingMask.gameObject.SetActive(false);
        }
    }
    public void CloseAllWaitingMask()
    {
        // Forces the counter to zero, so any closes still pending from outstanding opens only push
        // it negative until the next open resets it.
        waitingMaskOpenCount = 0;

        if (waitingMask != null)
            waitingMask.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike the waiting mask, this one keeps no count; one close hides it no matter how many
    /// opens preceded it.
    /// </summary>
    public void OpenLucidMask()
    {
        if (lucidMask == null)
        {
            var dialogPrefab = Resources.Load<ZLucidMask>("ZDialog/LucidMask");
            lucidMask = Instantiate(dialogPrefab);
            lucidMask.transform.SetParent(SCanvas.transform, false);
        }
        lucidMask.gameObject.SetActive(true);
    }

    public void CloseLucidMask()
    {
        if (lucidMask != null)
            lucidMask.gameObject.SetActive(false);
    }

    public void OpenNoticeDialog(bool all)
    {
        KServer.current.mainServer.GetNotic((notic) =>
        {
            // An empty notice string opens nothing; the flag "all" is passed to the server call
            // unchanged.
            if (notic == string.Empty)
            {
                return;
            }
            NoticeDialog dialog = Instantiate(Resources.Load<NoticeDialog>("ZDialog/NoticeDialog"));
            dialog.transform.SetParent(SCanvas.transform, false);
            dialog.Load(notic);
            dialog.OpenNoticeDialog();
        }, all);
    }
}
