/*
 * Runs the versus loading screen for a found fight. It waits for FightController.data, then fills
 * one PlayerTemp per player: the local player and the teammate on one side, the opponents on the
 * other. After an intro animation it loads the level plus the fight's skill and map assets while
 * showing progress. ProgressMy shows the local player's progress from the shared MyLoadAsync
 * request. ReadyProgressCB shows the other players, fed either by locally built data for single
 * fight types or by the fight server. The widget closes itself once the fight controller reports a
 * countdown.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchLoadingWgt : ZWidget<MatchLoadingWgt>
{
    public RectTransform right = null;
    public RectTransform p2 = null;

    public Image midImg = null;
    public Image midImg02 = null;

    public PlayerTemp playerTemp1 = null;
    public PlayerTemp playerTemp2 = null;
    public PlayerTemp playerTemp3 = null;
    public PlayerTemp playerTemp4 = null;

    /// <summary>
    /// Maps each user id to the slot that shows that player; ReadyProgressCB updates every entry
    /// except the local player's.
    /// </summary>
    private Dictionary<int, PlayerTemp> playerTemps = new Dictionary<int, PlayerTemp>();
    /// <summary>
    /// Opponent ids in the order they appear in users; index 0 goes to playerTemp3 and index 1, if
    /// present, to playerTemp4.
    /// </summary>
    private List<int> userIds = new List<int>();
    /// <summary>
    /// Original anchored position of p2, captured in Open so the slide-in can start from it with
    /// only x changed.
    /// </summary>
    private Vector3 playerTemp2Pos;
    private int myUserId;
    const string MAPS_PATH = "Fight/Maps/";

    public override void Open()
    {
        base.Open();
        // Must run before Load, because LoadTask moves p2 away from this position.
        playerTemp2Pos = p2.anchoredPosition;
        Load();
    }

    public void Load()
    {
        // This level name is passed through to LoadingConfig.LoadTask.
        StartCoroutine(LoadTask("fightScene3D 003"));
    }

    IEnumerator LoadTask(string levelName)
    {
        RectTransform midRect = midImg.GetComponent<RectTransform>();
        // The VS image starts hidden at scale zero and grows in the intro sequence; the second
        // image starts at full scale so it can burst outward.
        midRect.localScale = Vector3.zero;
        RectTransform midRect02 = midImg02.GetComponent<RectTransform>();
        midRect02.localScale = Vector3.one;

        myUserId = HashtableTool.GetVal<int>(ZUserData.instance.GetUser(), "id");
        // Polls once per frame until the match data arrives; nothing below runs before that.
        while (true)
        {
            yield return new WaitForEndOfFrame();
            if (FightController.data != null)
            {
                playerTemps.Clear();
                userIds.Clear();
                Hashtable users = HashtableTool.GetVal<Hashtable>(FightController.data, "users");//敌我所有玩家数据
                Hashtable formations = HashtableTool.GetVal<Hashtable>(FightController.data, "formations");//所有玩家的formation
                // Two users means one per side, so the teammate slots are hidden and the remaining
                // two are moved to new positions.
                if (users.Keys.Count == 2)
                {
                    playerTemp2.gameObject.SetActive(false);
                    playerTemp4.gameObject.SetActive(false);
                    playerTemp1.GetComponent<RectTransform>().anchoredPosition = new Vector3(-193, -2, 0);
                    playerTemp3.transform.localPosition = new Vector3(-140, 200, 0);
                }
                else
                {
                    playerTemp2.gameObject.SetActive(true);
                    // When isHaveOther is false, the teammate slot flies in. It starts at x -800
                    // and triple scale, moves to x -225, returns to scale one, then shakes: 0.2 +
                    // 0.2 + 0.4 s in a row.
                    if (!MatchWidget.isHaveOther)
                    {
                        p2.anchoredPosition = playerTemp2Pos.SetX(-800);
                        p2.localScale = Vector3.one * 3;
                        Tweener anim01 = p2.DOAnchorPosX(-225, 0.2f);
                        Tweener anim02 = p2.DOScale(Vector3.one, 0.2f);
                        Tweener anim03 = p2.DOShakePosition(0.4f, 10, 100, 90);
                        Sequence p2Anim = DOTween.Sequence();
                        p2Anim.Append(anim01).Append(anim02).Append(anim03);
                    }
                    playerTemp4.gameObject.SetActive(true);
                }
                Hashtable myData = HashtableTool.GetVal<Hashtable>(users, myUserId);
                Hashtable myFor = HashtableTool.GetVal<Hashtable>(formations, myUserId);
                // Stays 0 when the local user is missing from users; other players on team 0 are
                // then treated as teammates.
                int myTeam = 0;
                if (myData != null)
                {
                    myTeam = HashtableTool.GetVal<int>(myData, "team");
                    playerTemp1.Load(myData, myFor);
                    playerTemps.Add(myUserId, playerTemp1);
                }

                foreach (object key in users.Keys)
                {
                    int userId = Convert.ToInt32(key);
                    if (userId != myUserId)
                    {
                        Hashtable profile = HashtableTool.GetVal<Hashtable>(users, userId);
                        Hashtable formationData = HashtableTool.GetVal<Hashtable>(formations, userId);
                        int team = HashtableTool.GetVal<int>(profile, "team");
                        // A player on myTeam fills playerTemp2; anyone else is queued in userIds
                        // as an opponent.
                        if (team == myTeam)
                        {
                            playerTemp2.Load(profile, formationData);
                            playerTemps.Add(userId, playerTemp2);
                        }
                        else
                        {
                            userIds.Add(userId);
                        }
                    }
                }

                // Needs at least one opponent: with an empty userIds this index throws and the
                // coroutine stops.
                playerTemp3.Load(HashtableTool.GetVal<Hashtable>(users, userIds[0]), HashtableTool.GetVal<Hashtable>(formations, userIds[0]));
                playerTemps.Add(userIds[0], playerTemp3);
                // The second opponent is loaded only when exactly two were found; with three or
                // more, only the first is shown.
                if (userIds.Count == 2)
                {
                    playerTemp4.Load(HashtableTool.GetVal<Hashtable>(users, userIds[1]), HashtableTool.GetVal<Hashtable>(formations, userIds[1]));
                    playerTemps.Add(userIds[1], playerTemp4);
                }
                break;
            }
        }

        //加载面板动画
        right.localScale = Vector3.one * 3;
        // Panel and VS sequence: move and scale together for 0.2 s, shake 0.4 s, VS image up to 2x
        // and back at 0.1 s each, shake 0.2 s. Then the burst image grows to 5x while fading for
        // 0.3 s, 1.3 s in all. The shake's OnPlay plays the sound.
        Tweener move01 = right.DOAnchorPosX(333, 0.2f);
        Tweener scale02 = right.DOScale(Vector3.one, 0.2f);
        Tweener scale03 = right.DOShakePosition(0.4f, 10, 100, 90).OnPlay(() => ZSoundTool.instance.PlaySound("shop02", ZSoundTool.SoundType.ui));
        Tweener vsImgScale1 = midRect.DOScale(Vector3.one * 2, 0.1f).SetEase(Ease.Linear);
        Tweener vsImgScale2 = midRect.DOScale(Vector3.one, 0.1f).SetEase(Ease.Linear).OnComplete(() =>
        {
            midImg02.gameObject.SetActive(true);
        });
        Tweener vsImgScale3 = midRect.DOShakePosition(0.2f, 10, 100, 90);
        Tweener vsImgScale4 = midRect02.DOScale(Vector3.one * 5, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            midImg02.gameObject.SetActive(false);
        });
        Tweener vsImgScale5 = midImg02.DOFade(0f, 0.3f).SetAutoKill(false).Pause();

        Sequence anim = DOTween.Sequence();
        anim.Append(move01);
        anim.Join(scale02);
        anim.Append(scale03);
        anim.Append(vsImgScale1);
        anim.Append(vsImgScale2);
        anim.Append(vsImgScale3);
        anim.Append(vsImgScale4);
        anim.Join(vsImgScale5);
        // Loading starts only after the whole intro, waiting the computed 1.3 s.
        yield return new WaitForSeconds(anim.Duration());

        // LoadingConfig.LoadTask fills request, and the progress loops below read it; customLoad
        // carries the extra asset preload.
        MyLoadAsync request = new MyLoadAsync();

        MyLoadAsync customLoad = new MyLoadAsync();
        customLoad.task = PerLoadEffect(customLoad, FightController.data);

        PlayerTemp my;
        // Local progress is shown only if the local user got a slot, which needs that user to be
        // in users.
        if (playerTemps.TryGetValue(myUserId, out my))
        {
            StartCoroutine(ProgressMy(my, request));
        }

        StartCoroutine(LoadingConfig.LoadTask(request, levelName, 0.2f, customLoad));

        if (GamePara.FIGHT_SINGLE_TYPES.Contains(FightController.type))
        {
            List<int> idList = HashtableTool.GetValList<int>(FightController.data, "idList");
            while (!request.isDone)
            {
                // Scaled by 0.99 so the display stays below 100% until loading ends: progress 0.6
                // gives 0.594.
                float myProgress = request.progress * 0.99f;
                Hashtable data = new Hashtable();
                foreach (int id in idList)
                {
                    if (id == ZUserData.instance.userId)
                    {
                        data[id] = myProgress;
                    }
                    else
                    {
                        // Every other id in idList is reported as finished, so those slots show
                        // 100.
                        data[id] = 100f;
                    }
                }
                ReadyProgressCB(0, data);
                yield return new WaitForEndOfFrame();
            }

        }
        else
        {
            while (!request.isDone)
            {
                float myProgress = request.progress * 0.99f;
                // Reports own progress as a percent once per second: 0.6 gives 59.4, rounded to
                // 59. The reply runs ReadyProgressCB with the other players' progress.
                CzfSingleton<KServer>.current.fightServer.Call("ReadyProgress", ReadyProgressCB, FightController.roomId, Mathf.RoundToInt(myProgress * 100));
                yield return new WaitForSeconds(1f);
            }
            // The final 100 is sent once after loading, because the loop above never sends more
            // than 99.
            CzfSingleton<KServer>.current.fightServer.Call("ReadyProgress", ReadyProgressCB, new object[] { FightController.roomId, 100 });
        }

        while (true)
        {
            // Waits for the fight controller to exist and start its countdown before switching to
            // the game widget.
            if (FightController.current != null && FightController.current.startCountdown > 0)
            {
                break;
            }
            yield return null;
        }
        ZUITool.instance.OpenWidget<GameWidget>(true);
        this.Close();
    }

    IEnumerator ProgressMy(PlayerTemp temp, MyLoadAsync request)
    {
        while (!request.isDone)
        {
            // Same 0.99 cap as the server report: progress 0.8 shows 79 (79.2 rounded).
            temp.SetProgress(Mathf.RoundToInt(request.progress * 0.99f * 100));
            yield return new WaitForEndOfFrame();
        }
    }

    private void ReadyProgressCB(int arg1, object arg2)
    {
        // The callback can arrive after Close has destroyed the widget; Unity's null comparison on
        // a destroyed object makes it return here.
        if (this == null || this.gameObject == null)
        {
            return;
        }
        if (arg1 == 0)
        {
            // Values are read per user id; the local player's entry is skipped because ProgressMy
            // handles it.
            Hashtable progresses = arg2 as Hashtable;
            foreach (int userId in this.playerTemps.Keys)
            {
                if (userId != myUserId)
                {
                    int progress = HashtableTool.GetVal<int>(progresses, userId);
                    this.playerTemps[userId].SetProgress(progress);
                }
            }
            foreach (int userId in this.playerTemps.Keys)
            {
                if (userId != myUserId)
                {
                    int progress = HashtableTool.GetVal<int>(progresses, userId);
                    this.playerTemps[userId].SetProgress(progress);
                }
            }
        }
    }

    private LoadMap GetMapModel(string name)
    {
        // name comes from the match data's mapL or mapR, giving "Fight/Maps/" followed by that
        // name.
        string path = MAPS_PATH + name;
        LoadMap loadMap = Resources.Load<LoadMap>(path);
        if (loadMap == null)
        {
            Debug.LogError("加载不到地图:" + path);
            // Returns null when the asset is missing; the error is logged and the null is passed
            // on to MyAssetInfo.CheckMap.
            return null;
        }
        return loadMap;
    }

    IEnumerator PerLoadEffect(MyLoadAsync customLoad, Hashtable data)
    {
        // Builds one asset group covering all formations, then loads it and mirrors its progress
        // into customLoad.
        yield return new WaitForEndOfFrame();
        MyAssetInfoGroup totalGroup = new MyAssetInfoGroup();

        Hashtable formations = HashtableTool.GetVal<Hashtable>(data, "formations");
        foreach (Hashtable formation in formations.Values)
        {
            MyAssetInfoGroup group = new MyAssetInfoGroup();

            string skillIds = HashtableTool.GetVal<string>(formation, "skills");
            string formationId = HashtableTool.GetVal<string>(formation, "id");
            int roleId = HashtableTool.GetVal<int>(formation, "roleid");
            //角色技能
            Hashtable role = GamePara.GetRoleTemplate(roleId);
            // Each role's attack skill and big skill are checked, tagged with the roletemplate
            // table, the role id and the field name.
            int attackSkill = HashtableTool.GetVal<int>(role, "attackskill");
            int bigSkill = HashtableTool.GetVal<int>(role, "bigskill");
            MyAssetInfo.CheckSkill(attackSkill.ToString(), attackSkill, group, "roletemplate", roleId.ToString(), "attackskill");
            MyAssetInfo.CheckSkill(bigSkill.ToString(), bigSkill, group, "roletemplate", roleId.ToString(), "bigskill");
            //formation技能
            foreach (int skillId in ZMethodTool.Split<int>(skillIds, ','))
            {
                MyAssetInfo.CheckSkill(skillId.ToString(), skillId, group, "formation", formationId, "skills");
                Hashtable skill = GamePara.GetSkillConfig(skillId);
                int modelid = HashtableTool.GetVal<int>(skill, "modelid");
                // When a skill's modelid differs from its id, the model skill's assets are checked
                // too, under the same formation tag.
                if (skillId != modelid)
                {
                    MyAssetInfo.CheckSkill(modelid.ToString(), modelid, group, "formation", formationId, "skills");
                }
            }
            // Per-formation groups are merged, so shared assets end up in one total group.
            totalGroup.Merge(group);
        }

        string mapL = HashtableTool.GetVal<string>(data, "mapL");
        string mapR = HashtableTool.GetVal<string>(data, "mapR");
        MyAssetInfo.CheckMap(GetMapModel(mapL), totalGroup);
        MyAssetInfo.CheckMap(GetMapModel(mapR), totalGroup);
        totalGroup.FormatAsset();
        MyLoadAsync load = SkillAllManager.current.Load(totalGroup);
        // Progress is copied after each frame's wait. The final 1 and isDone are set after the
        // loop, so anything waiting sees completion only after the full load.
        while (!load.isDone)
        {
            yield return null;
            customLoad.progress = load.progress;
        }
        customLoad.progress = 1f;
        customLoad.isDone = true;
    }

    public override void Close()
    {
        base.Close();
        // Destroys the widget at once, then unloads all UI and unused resources to free the
        // loading screen's assets.
        GameObject.DestroyImmediate(gameObject);
        ZUITool.instance.UnLoadAllUI(false);
        Resources.UnloadUnusedAssets();
    }
}
