/*
 * Challenge screen that loads its three ChallengeType cards and chains pop-ups: a card click opens
 * widget02 with that card's type, and widget02's OnClick opens widget03. Closing hands control
 * back to MainWidge.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeWidget : ZWidget<ChallengeWidget> {
    public ChallengeType timeActivity;
    public ChallengeType lastChallenge;
    public ChallengeType classicsChallenge;
    public Button backBtn;
    public Widget02 widget02;
    public Widget03 widget03;
    [System.NonSerialized]
    public int type;

    public override void Open()
    {
        base.Open();
        Load();
    }

    /// <summary>
    /// Each subscription is removed before it is added, so repeated Open calls leave one handler
    /// per event.
    /// </summary>
    void Load()
    {
        timeActivity.Load();
        lastChallenge.Load();
        classicsChallenge.Load();
        widget02.OnClick -= OpenWidget03;
        widget02.OnClick += OpenWidget03;
        backBtn.onClick.RemoveListener(Close);
        backBtn.onClick.AddListener(Close);
        timeActivity.OnClick -= OpenWidget02;
        timeActivity.OnClick += OpenWidget02;
        lastChallenge.OnClick -= OpenWidget02;
        lastChallenge.OnClick += OpenWidget02;
        classicsChallenge.OnClick -= OpenWidget02;
        classicsChallenge.OnClick += OpenWidget02;
    }

    void OpenWidget02(ChallengeType temp)
    {
        // The chosen type is stored here as well as passed to widget02.
        type = temp.type;
        widget02.Open(type);  
    }
    public void OpenWidget03()
    {
        widget03.Open();
    }
    public override void Close()
    {
        base.Close();
        ZUITool.instance.OpenWidget<MainWidge>(true);
    }
}
