/*
 * End-of-match screen. Open hides the result animations and the state text, then calls Load. Load
 * shows the current date and GameWidget's elapsed time, and builds a UserTemp row for the local
 * player and each teammate and an AnimyTemp row for each opponent from the game-over boxscore. It
 * totals kills per side and starts a coroutine that shows the win, draw or lose graphic and then
 * the state text after short delays. The back button loads the main scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class SettlementWidget : ZWidget<SettlementWidget>
{

    public UserTemp userTemp;
    public AnimyTemp animyTemp;
    public Transform userMessagePos;
    public Transform AnimyMessagePos;

    /*比赛结果*/
    public Text stateText;
    public Text killsNum;


    /*比赛时间*/
    public Text battleTime;
    public Text battleData;
    public Text battleDataTime;

    public Button backBtn;
    public Button againBtn;
    public Button shareBtn;

    public SkeletonGraphic userWin;
    public SkeletonGraphic userLose;
    public SkeletonGraphic userDraw;
    public SkeletonGraphic tiaoFu;

    /// <summary>
    /// Reset at each Load, summed per side and shown as "ours:theirs".
    /// </summary>
    private int ourKills = 0;
    private int animyKills = 0;





    System.DateTime dateTime = System.DateTime.Now;
    public override void Open()
    {
        base.Open();
        userWin.gameObject.SetActive(false);
        userLose.gameObject.SetActive(false);
        userDraw.gameObject.SetActive(false);
        tiaoFu.gameObject.SetActive(false);
        stateText.gameObject.SetActive(false);
        Load();
    }
    public void Load()
    {
        ourKills = 0;
        animyKills = 0;
        dateTime = System.DateTime.Now;
        // The date and time are read when the screen loads.
        battleData.text = dateTime.ToString("yyyy.MM.dd");
        battleDataTime.text = dateTime.ToString("HH:mm");
        int keepTime = ZWidget<GameWidget>.instance.keepTime;
        // keepTime is in seconds: 125 gives m 2 and s 5, shown as "02 : 05"; seconds under 10 get
        // a leading 0.
        int m = keepTime / 60;
        int s = keepTime % 60;
        if (s >= 10)
        {
            battleTime.text = m.ToString("00") + " : " + s;
        }
        else
        {
            battleTime.text = m.ToString("00") + " : 0" + s;
        }

        userMessagePos.ClearChildren();
        AnimyMessagePos.ClearChildren();

        string pkType = FightController.data.GetVal<string>("type");
        int userId = ZUserData.instance.GetUser().GetVal<int>("id");

        Hashtable gameOverData = ZUserData.instance.GetGameOverData();

        int isWin = gameOverData.GetVal<int>("isWin");
        Hashtable boxscore = gameOverData.GetVal<Hashtable>("boxscore");
        if (boxscore != null)
        {
            // Two entries read "1V1" for type "1v1" and the practice label otherwise; any other
            // count reads "2V2"; a null boxscore leaves the text as it was.
            if (boxscore.Count == 2)
            {
                if (pkType == "1v1")
                    stateText.text = "1V1";
                else
                    stateText.text = "练习场";
            }
            else
            {
                stateText.text = "2V2";
            }
        }

        // A null boxscore becomes an empty table, so the self lookup finds nothing and no rows are
        // built.
        if (boxscore == null)
            boxscore = new Hashtable();
        Hashtable selfData = boxscore.GetVal<Hashtable>(userId);
        // Without a self entry, team stays 0 and every player on team 0 counts as a teammate.
        int team = 0;
        if (selfData != null)
        {
            team = selfData.GetVal<int>("team");
            // The local row is added first, with its outline on, so it heads the list.
            UserTemp myTemp = Instantiate(userTemp);
            myTemp.userOutLine.gameObject.SetActive(true);
            myTemp.transform.SetParent(userMessagePos, false);
            myTemp.Load(selfData);
            myTemp.NameColor("F9DB15FF");
            ourKills += selfData.GetVal<int>("kill");

        }

        // Hashtable keys are objects, hence Convert.ToInt32; the local id is skipped because it
        // already has a row. E.g. with self on team 1, A on team 1, and B and C on team 2, each
        // side gets two rows.
        foreach (var key in boxscore.Keys)
        {
            int temUserId = System.Convert.ToInt32(key);
            if (temUserId != userId)
            {
                Hashtable temUserData = boxscore.GetVal<Hashtable>(temUserId);
                int temTeam = temUserData.GetVal<int>("team");
                if (temTeam == team)
                {
                    UserTemp teamTemp = Instantiate(userTemp);
                    teamTemp.transform.SetParent(userMessagePos, false);
                    teamTemp.Load(temUserData);
                    teamTemp.NameColor("15BCF9FF");
                    ourKills += temUserData.GetVal<int>("kill");
                }
                else
                {
                    AnimyTemp enemyTemp = Instantiate(animyTemp);
                    enemyTemp.transform.SetParent(AnimyMessagePos, false);
                    enemyTemp.Load(temUserData);
                    enemyTemp.NameColor("FF3D66FF");
                    animyKills += temUserData.GetVal<int>("kill");
                }
            }
        }
        killsNum.text = ourKills + ":" + animyKills;
        // 1 is a win, 2 a draw, and any other value a loss.
        if (isWin == 1)
        {
            StartCoroutine(PlayWin());
        }
        else if (isWin == 2)
        {
            StartCoroutine(PlayDraw());
        }
        else
        {
            StartCoroutine(PlayLose());
        }

        // Removing first keeps one listener if Load runs again.
        backBtn.onClick.RemoveListener(OnClickBackBtn);
        backBtn.onClick.AddListener(OnClickBackBtn);
    }

    IEnumerator PlayWin()
    {
        yield return new WaitForSeconds(0.5f);
        userWin.gameObject.SetActive(true);
        // UpdateMesh rebuilds the graphic with the new looping animation before it becomes
        // visible.
        tiaoFu.AnimationState.SetAnimation(0, "idle_victory", true);
        tiaoFu.UpdateMesh();
        tiaoFu.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        stateText.gameObject.SetActive(true);
    }
    
    IEnumerator PlayLose()
    {
        yield return new WaitForSeconds(0.2f);
        userLose.gameObject.SetActive(true);
        tiaoFu.AnimationState.SetAnimation(0, "idle_lose", true);
        tiaoFu.gameObject.SetActive(true);
        tiaoFu.UpdateMesh();
        yield return new WaitForSeconds(0.5f);
        stateText.gameObject.SetActive(true);
    }

    IEnumerator PlayDraw()
    {
        yield return new WaitForSeconds(0.2f);
        userDraw.gameObject.SetActive(true);
        // A draw reuses the victory animation.
        tiaoFu.AnimationState.SetAnimation(0, "idle_victory", true);
        tiaoFu.gameObject.SetActive(true);
        tiaoFu.UpdateMesh();
        yield return new WaitForSeconds(0.5f);
        stateText.gameObject.SetActive(true);
    }

    private void OnClickBackBtn()
    {
        KLaunch.instance.LoadLevel("mainScene");
    }

    private void OnClickAgainBtn()
    {
        KLaunch.instance.LoadLevel("mainScene");
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
    private void OnClickShareBtn()
    {

    }

    public override void Close()
    {
        base.Close();
    }

}
