/*
 * Builds the end-of-match results dialog: date and clock time, match length from
 * GameWidget.keepTime, a win or lose banner, and one PlayDataTemp row per player in the boxscore
 * of the stored game-over data. The local player's row goes first under blueTeamPos with its
 * add-friend button hidden; others go under blueTeamPos when they share the local player's team
 * and under redTeamPos otherwise. OpenDialog hides the game background, shows the dialog and calls
 * Load. The again and back buttons both load mainScene, and again also leaves a callback on
 * MainUIManager that opens the same match mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerFightDataDialog : MonoBehaviour {
    public PlayDataTemp playerDataTemp;
    public Transform redTeamPos;
    public Transform blueTeamPos;
    public Text keepTime;
    public Text date;
    public Text time;
    public Image victoryOrDefeatIcon;
    public Button againBtn;
    public Button backBtn;
    public Button shareBtn;
    public RectTransform Bg;
    List<PlayDataTemp> lists = new List<PlayDataTemp>();
    int height;
    System.DateTime dateTime = System.DateTime.Now;
    private void Awake()
    {
        // Background height with more than two rows; with two or fewer it is reduced by one row's
        // height.
        height = 578;
    }

    public void Load()
    {
        dateTime = System.DateTime.Now;
        // Date and clock parts are not zero-padded, so 9:05 shows as "9 : 5".
        date.text = dateTime.Year+"/" + dateTime.Month +"/" + dateTime.Day ;
        time.text = dateTime.Hour + " : " + dateTime.Minute;
        int seconds  =  ZWidget<GameWidget>.instance.keepTime;
        int min = seconds / 60;
        int sec = seconds % 60;
        // Minutes and seconds under 10 get a leading zero: 65 seconds gives min 1, sec 5 and shows
        // "01 : 05".
        if (sec>=10)
        {
            keepTime.text =(min < 10 ? "0" : "")+ min + " : " + sec;
        }
        else
        {
            keepTime.text = (min < 10 ? "0" : "") + min + " : 0" + sec;
        }
        TrasformTool.ClearChildren(redTeamPos);
        TrasformTool.ClearChildren(blueTeamPos);
        lists.Clear();
        int id = HashtableTool.GetVal<int>(ZUserData.instance.GetUser(), "id");
        
        Hashtable gameOverData = ZUserData.instance.GetGameOverData();
        Debug.Log(HashtableTool.ToJson(gameOverData));
        int isWin = HashtableTool.GetVal<int>(gameOverData, "isWin");
        Hashtable boxSource = HashtableTool.GetVal<Hashtable>(gameOverData, "boxscore");
        // A missing boxscore becomes an empty table, so the key loop below has nothing to iterate.
        if (boxSource == null)
        {
            boxSource = new Hashtable();
        }
        Hashtable member = HashtableTool.GetVal<Hashtable>(boxSource, id);
        // If the local player is not in the boxscore, team stays 0 and every player with team 0
        // goes to the blue side.
        int team = 0;
        if (member!=null)
        {
            team = HashtableTool.GetVal<int>(member, "team");
            PlayDataTemp temp01 = Instantiate(playerDataTemp);
            temp01.transform.SetParent(blueTeamPos, false);
            temp01.Load(member);
            temp01.addFriendBtn.gameObject.SetActive(false);
            lists.Add(temp01);
        }
        // The foreach casts each key to int, so boxscore keys must be ints; the local id is
        // skipped because its row was added above.
        foreach (int key in boxSource.Keys)
        {
            if (key != id)
            {
                Hashtable m = HashtableTool.GetVal<Hashtable>(boxSource, key);
                int t = HashtableTool.GetVal<int>(m, "team");
                if (t == team)
                {
                    PlayDataTemp temp = Instantiate(playerDataTemp);
                    temp.transform.SetParent(blueTeamPos, false);
                    temp.Load(m);
                    lists.Add(temp);
                }
                else
                {
                    PlayDataTemp temp = Instantiate(playerDataTemp);
                    temp.transform.SetParent(redTeamPos, false);
                    temp.Load(m);
                    lists.Add(temp);
                }
            }
        }
        if (isWin == 1)
        {
            victoryOrDefeatIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.game, "winfont");
        }
        else
        {
            victoryOrDefeatIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.game, "losefont");
        }
        if (lists.Count>2)
        {
            TrasformTool.SetSize(Bg.GetComponent<RectTransform>(), 1334, height);
        }
        else
        {
            TrasformTool.SetSize(Bg.GetComponent<RectTransform>(), 1334, height - playerDataTemp.GetComponent<RectTransform>().sizeDelta.y);
        }
        // Removing each listener before adding it keeps one handler per button across repeated
        // Loads.
        againBtn.onClick.RemoveListener(OnClickAgainBtn);
        againBtn.onClick.AddListener(OnClickAgainBtn);
        backBtn.onClick.RemoveListener(OnClickBackBtn);
        backBtn.onClick.AddListener(OnClickBackBtn);
        shareBtn.onClick.RemoveListener(OnClickShareBtn);
        shareBtn.onClick.AddListener(OnClickShareBtn);
    }

    public void OpenDialog()
    {
        ZWidget<GameWidget>.instance.HiddenBg();
        transform.gameObject.SetActive(true);
        Load();
    }

    void OnClickAgainBtn()
    {
        ZUITool.instance.OpenWaitingMask();
        KLaunch.instance.LoadLevel("mainScene");
        if (transform.gameObject.activeSelf)
        {
            transform.gameObject.SetActive(false);
        }  
        // The match type is read here and captured by the callback; any type other than "1v1" or
        // "2v2" opens practice.
        string matchType = HashtableTool.GetVal<string>(FightController.data, "type");
        MainUIManager.complateAction = () =>
        {
            if (matchType == "1v1")
            {
                ZWidget<MainWidge>.instance.OnClickSingleBtn();
            }
            else if (matchType == "2v2")
            {
                ZWidget<MainWidge>.instance.OnClickManyMansBtn();
            }
            else // （目前仅1v1  2v2  人机）
            {
                ZWidget<MainWidge>.instance.OnClickPractiseBtn();
            }
        };
    }

    void OnClickBackBtn()
    {
        ZUITool.instance.OpenWaitingMask();
        KLaunch.instance.LoadLevel("mainScene");
        if (transform.gameObject.activeSelf)
        {
            transform.gameObject.SetActive(false);
        }
    }

    void OnClickShareBtn()
    {

    }
}
