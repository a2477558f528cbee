/*
 * Shows the matchmaking wait dialog. OpenDialog resets its state, records the match type and lays
 * out the player slots. Update then counts elapsed whole seconds into the time label until a close
 * sets isExitMatch. The cancel button runs a coroutine that asks the main server to stop matching,
 * then closes the dialog whatever code comes back. Close hides the dialog, resets the timer and,
 * for "1v1", reopens the main widget.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 匹配界面
/// </summary>
public class MatchDialog : MonoBehaviour
{

    public Button concelMatchBtn;
    public Text time;
    public MatchingTemp p1;
    public MatchingTemp p2;
    public RectTransform mid;
    public RectTransform midImg;
    /// <summary>
    /// Position used for p1 in any match other than "1v1"; Load puts p1 at x 185 for "1v1" instead.
    /// </summary>
    private Vector3 playerTemp1Pos = new Vector3(12, 0, 0);
    private float time02 = 0;
    private bool isExitMatch;
    [System.NonSerialized]
    public int roomId = 0;
    [System.NonSerialized]
    public string matchType;
    private void Start()
    {
        this.concelMatchBtn.onClick.RemoveListener(OnClickConcelBtn);
        this.concelMatchBtn.onClick.AddListener(OnClickConcelBtn);
    }

    // Update is called once per frame
    void Update()
    {
        // Close sets this and OpenDialog clears it, so the counter stays frozen while the dialog
        // is hidden.
        if (isExitMatch)
        {
            return;
        }
        // Shows whole seconds only: after 2.7 s the label reads "2".
        this.time.text = Mathf.FloorToInt(time02).ToString();
        time02 += Time.deltaTime;
    }

    public void Load()
    {
        this.p1.Load();
        if (matchType == "1v1")
        {
            this.p1.transform.localPosition = new Vector3(185, 0, 0);
            this.p2.gameObject.SetActive(false);
        }
        else
        {
            this.p1.transform.localPosition = playerTemp1Pos;
            if (MatchWidget.isHaveOther)
            {
                this.p2.gameObject.SetActive(true);
            }
            else
            {
                this.p2.gameObject.SetActive(false);
            }
        }
    }


    public void OnClickConcelBtn()
    {
        StartCoroutine(MyTask());
    }

    IEnumerator MyTask()
    {
        CzfRequest req = CzfSingleton<KServer>.current.mainServer.StopMatchFight(CzfSingleton<KServer>.current.userId, matchType);
        yield return req;
        // A non-zero code is only logged; the dialog closes either way.
        if (req.code != 0)
        {
            Debug.LogError("ExitMatch" + req.data);
        }
        Close();
    }

    public void Close()
    {
        // Because of this check, a second close does nothing: the sound, the reset and the widget
        // reopen happen once per opening.
        if (this.gameObject.activeSelf)
        {
            ZSoundTool.instance.PlaySound("dialog_close", ZSoundTool.SoundType.ui);
            this.isExitMatch = true;
            this.gameObject.SetActive(false);
            this.time.text = string.Empty;
            this.time02 = 0;
            if (this.matchType == "1v1")
            {
                ZUITool.instance.OpenWidget<MainWidge>(true);
            }
        }
    }

    private void KeepWaitRoomCB(int arg1, object arg2)
    {
        // Closes on any non-zero code, or on any reply other than "ok".
        if (arg1 != 0 || arg2.ToString() != "ok")
        {
            Close();
        }
    }


    public void OpenDialog(string type)
    {
        this.transform.gameObject.SetActive(true);
        this.isExitMatch = false;
        // A roomId of -1 and a null FightController.data mark that no match has been found yet for
        // this opening.
        this.roomId = -1;
        FightController.data = null;
        StartCoroutine(LoadingConfig.OpenDialogTask(type, Close));
        // matchType must be set before Load, which picks the layout from it.
        this.matchType = type;
        Load();
        Animation();
    }

    //动画开启
    private void Animation()
    {
        mid.DOScaleY(1, 0.8f).SetEase(Ease.OutBack);
    }
}
