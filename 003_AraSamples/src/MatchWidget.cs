/*
 * Match lobby widget. Open loads two MatchTemp cards and, when the user's match type is "1v1",
 * starts matching at once. The first card is filled from the user record and the second from
 * otherConfig, which this class only reads, so the second card shows its empty tip state while
 * otherConfig is null. The match button and OnStartGame open the matching dialog with the stored
 * type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchWidget :ZWidget<MatchWidget>
{
    public MatchTemp matchTemp;
    public Transform matchTempPos;
    public Button friendBtn;
    public Button matchBtn;
    public Button backBtn;
    public Text friendLabel1;
    public Text friendLabel2;
    public FriendList friendList;
    public MatchDialog matchingDialog;

    Hashtable config;
    Hashtable otherConfig;
    string type;
    List<MatchTemp> matchTemps = new List<MatchTemp>();

    public static bool isHaveOther = false;
    public override void Open()
    {
        base.Open();
        Load();
        if (ZUserData.instance.matchType == "1v1")
        {
            OnStartGame();
        }
    }
    public void Load()
    {
        this.type = ZUserData.instance.matchType;
        this.config = ZUserData.instance.GetUser();
          
        TrasformTool.ClearChildren(matchTempPos);
        matchTemps.Clear();
        // The friend button and its labels get the grey material, but its click handler is still
        // wired below.
        friendBtn.GetComponent<Image>().material = ZResTool.instance.uiGray;
        friendLabel1.material = ZResTool.instance.uiGray;
        friendLabel2.material = ZResTool.instance.uiGray;
        for (int i = 0; i < 2; i++)
        {
            MatchTemp temp = Instantiate(matchTemp);
            temp.transform.SetParent(matchTempPos, false);
            matchTemps.Add(temp);
        }
        matchTemps[0].Load(config);
        matchTemps[1].Load(otherConfig);

        // Each listener is removed before it is added, so repeated Opens leave a single handler
        // per button.
        backBtn.onClick.RemoveListener(OnClickBackBtn);
        backBtn.onClick.AddListener(OnClickBackBtn);

        friendBtn.onClick.RemoveListener(OnClickFriendBtn);
        friendBtn.onClick.AddListener(OnClickFriendBtn);

        matchBtn.onClick.RemoveListener(OnStartGame);
        matchBtn.onClick.AddListener(OnStartGame);

    }

    void OnClickFriendBtn()
    { 
        friendList.Open();
    }

    public void OnStartGame()
    {
        matchingDialog.OpenDialog(type);
        ZSoundTool.instance.PlaySound("button_click02", ZSoundTool.SoundType.ui);
    }

    void OnClickBackBtn()
    {
        ZSoundTool.instance.PlaySound("button_click02", ZSoundTool.SoundType.ui);
        ZUITool.instance.OpenWidget<MainWidge>(true);
    }

    public override void Close()
    {
        base.Close();
    }
}
