/*
 * Runs the match-found screen. LoadTask waits for fight data, builds a head card for each player
 * and splits the cards between the local player's team and the other team. It then loads the fight
 * scene, reports progress to the fight server once a second, and preloads skill effects as a
 * custom load step. Server replies to those reports update each card's percentage through
 * ReadyProgressCB, which reads the two player dictionaries that LoadTask filled. When loading
 * ends, the coroutine waits for the fight countdown to start and then opens GameWidget.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class MatchSuccessWgt : ZWidget<MatchSuccessWgt>
{
    public Team1PlayerTemp playerTemp01;
    public Team2PlayerTemp playerTemp02;
    public RectTransform team1Bg;
    public RectTransform team2Bg;
    public Transform team1Pos;
    public Transform team2Pos;

    /// <summary>
    /// Maps player id to card for each side; ReadyProgressCB updates cards only through these maps,
    /// so a player missing from both gets no progress display.
    /// </summary>
    Dictionary<int, Team1PlayerTemp> team01Players = new Dictionary<int, Team1PlayerTemp>();
    Dictionary<int, Team2PlayerTemp> team02Players = new Dictionary<int, Team2PlayerTemp>();

    public override void Open()
    {
        base.Open();
        Load();
    }

    void Load()
    {
        StartCoroutine(LoadTask("fightScene3D 003"));
    }

    IEnumerator LoadTask(string levelName)
    {
        ZWidget<BaseWidget>.instance.Close();
        // Polls once per frame until FightController.data is set; the break after the cards are
        // built is the only way out of this loop.
        while (true)
        {
            yield return new WaitForEndOfFrame();
            if (FightController.data != null)
            {
                //初始化双方的队长头像
                TrasformTool.ClearChildren(team1Pos);
                TrasformTool.ClearChildren(team2Pos);
                team01Players.Clear();
                team02Players.Clear();
                Hashtable usersData = HashtableTool.GetVal(FightController.data, "users", (Hashtable)null);
                // The local user's id, 0 if missing, is the key used to find the user's own entry
                // in the users table.
                int userId = HashtableTool.GetVal(ZUserData.instance.GetUser(), "id", 0);
                //判断队伍1 是不是自己
                Hashtable userData = HashtableTool.GetVal(usersData, userId, (Hashtable)null);
                // team1 holds the local player's team value. When the local player has no entry it
                // stays 0, so every other player whose team is 0 goes to the first side.
                int team1 = 0;
                if (userData != null)
                {
                    team1 = HashtableTool.GetVal(userData, "team", 0);
                    Team1PlayerTemp team1PlayerTemp = Instantiate(playerTemp01);
                    team1PlayerTemp.transform.SetParent(team1Pos, false);
                    team1PlayerTemp.Load(userData);
                    // Dictionary.Add throws on a repeated key; the loop below skips userId, so the
                    // local player is added only once.
                    team01Players.Add(userId, team1PlayerTemp);
                }
                // Each key is cast to int, so every key of the users table must be an int.
                foreach (int playerId in usersData.Keys)
                {
                    if (playerId != userId)
                    {
                        //对比team 和 teamone是不是相同的值
                        Hashtable playerData = HashtableTool.GetVal(usersData, playerId, (Hashtable)null);
                        int playerTeam = HashtableTool.GetVal(playerData, "team", 0);
                        // A team value equal to the local player's puts the card on the first
                        // side; any other value puts it on the second.
                        if (playerTeam == team1)
                        {
                            Team1PlayerTemp team1PlayerTemp = Instantiate(playerTemp01);
                            team1PlayerTemp.transform.SetParent(team1Pos, false);
                            team1PlayerTemp.Load(playerData);
                            team01Players.Add(playerId, team1PlayerTemp);
                        }
                        else
                        {
                            Team2PlayerTemp team2PlayerTemp = Instantiate(playerTemp02);
                            team2PlayerTemp.transform.SetParent(team2Pos, false);
                            team2PlayerTemp.Load(playerData);
                            team02Players.Add(playerId, team2PlayerTemp);
                        }
                    }
                }
                break;
            }
        }
        //加载战斗界面
        {
            // request tracks the scene load; customLoad wraps the PerLoadEffect coroutine, which
            // sets customLoad's progress and isDone as the preload runs.
            MyLoadAsync request = new MyLoadAsync();
            {
                MyLoadAsync customLoad = new MyLoadAsync();
                customLoad.task = PerLoadEffect(customLoad);
                StartCoroutine(LoadingConfig.LoadTask(request, levelName, 0.6f, customLoad));
            }
            while (!request.isDone)
            {
                // Progress is scaled by 0.99 so a running load never reports 100; for example,
                // progress 0.8 gives 0.792, which is sent as 79. One report goes out per second
                // until isDone, followed by a final 100.
                float myProgress = request.progress * 0.99f;
                KServer.current.fightServer.Call("ReadyProgress", new Action<int, object>(ReadyProgressCB), new object[] { FightController.roomId, Mathf.RoundToInt(myProgress * 100) });
                yield return new WaitForSeconds(1f);
            }
            KServer.current.fightServer.Call("ReadyProgress", new Action<int, object>(ReadyProgressCB), new object[] { FightController.roomId, 100 });
        }
        while (true)
        {
            // Polls each frame until a FightController exists and its startCountdown is above
            // zero, so GameWidget opens only after the countdown has begun.
            if (FightController.current != null && FightController.current.startCountdown > 0)
            {
                break;
            }
            yield return null;
        }
        ZUITool.instance.OpenWidget<GameWidget>(true);
        yield break;
    }

    void ReadyProgressCB(int arg1, object arg2)
    {
        // Only an arg1 of 0 is handled. arg2 is then read as a hashtable of player id to percent,
        // and any id missing from it shows 0.
        if (arg1 == 0)
        {
            Hashtable progressData = arg2 as Hashtable;
            foreach (int id in team01Players.Keys)
            {
                int progress = HashtableTool.GetVal(progressData, id, 0);
                team01Players[id].SetProgress(progress);
            }
            foreach (int id in team02Players.Keys)
            {
                int progress = HashtableTool.GetVal(progressData, id, 0);
                team02Players[id].SetProgress(progress);
            }
        }
    }

    /// <summary>
    /// Preloads every entry of the skill, arrow and servant tables, one entry per frame, and
    /// reports loaded / total on customLoad. With 10 skills, 5 arrows and 5 servants the total is
    /// 20, and progress reads 0.15 after the third entry. Empty tables skip every loop, so no
    /// division runs, and the end sets progress to 1 and isDone to true.
    /// </summary>
    IEnumerator PerLoadEffect(MyLoadAsync customLoad)
    {
        Debug.Log("预加载技能效果:");
        yield return new WaitForEndOfFrame();
        int loaded = 0;
        int sumCount = 0;
        sumCount += GamePara.skillTemplate.Count;
        sumCount += GamePara.skillArrow.Count;
        sumCount += GamePara.skillServant.Count;
        foreach (KeyValuePair<int, Hashtable> item in GamePara.skillTemplate)
        {
            // Arrow and servant parts are skipped here because the next two loops preload the
            // whole arrow and servant tables.
            PerLoadSkill(item.Key, item.Value, false);
            loaded++;
            customLoad.progress = loaded * 1f / sumCount;
            yield return new WaitForEndOfFrame();
        }
        foreach (KeyValuePair<string, Hashtable> item in GamePara.skillArrow)
        {
            PerLoadArrow(item.Key, item.Value);
            loaded++;
            customLoad.progress = loaded * 1f / sumCount;
            yield return new WaitForEndOfFrame();
        }

        foreach (KeyValuePair<string, Hashtable> item in GamePara.skillServant)
        {
            PerLoadServant(item.Key, item.Value);
            loaded++;
            customLoad.progress = loaded * 1f / sumCount;
            yield return new WaitForEndOfFrame();
        }
        customLoad.progress = 1;
        customLoad.isDone = true;
    }

    /// <summary>
    /// Preloads a skill's start and bow effects and, when loadArrow is true, the arrow and servant
    /// it names; the callees skip null or empty names.
    /// </summary>
    private void PerLoadSkill(int skillId, Hashtable config, bool loadArrow = true)
    {
        Debug.Log("加载技能:" + skillId);
        string starteffect = HashtableTool.GetVal(config, "starteffect", ((string)null));
        PerLoadEffect(starteffect);
        string boweffect = HashtableTool.GetVal(config, "boweffect", ((string)null));
        PerLoadEffect(boweffect);
        if (loadArrow)
        {
            string bow = HashtableTool.GetVal(config, "bow", ((string)null));
            PerLoadArrow(bow);
            string servant = HashtableTool.GetVal(config, "servant", ((string)null));
            PerLoadServant(servant);
        }
        Debug.Log("加载技能完成:" + skillId);
    }

    /// <summary>
    /// Takes one arrow from the pool and passes it straight to MyDestory with its name. It then
    /// preloads the arrow's fly, hit and destroy effects, and its trail, the same way. Without a
    /// config, the arrow's entry is read from GamePara.skillArrow by name.
    /// </summary>
    private void PerLoadArrow(string bow, Hashtable arrowConfig = null)
    {
        if (!StringTool.IsNullOrEmpty(bow))
        {
            SkillArrow skillArrow = SkillArrowManager.current.pool.Get(bow);
            SkillArrowManager.current.pool.MyDestory(skillArrow, skillArrow.name);
            if (arrowConfig == null)
            {
                arrowConfig = GamePara.skillArrow[bow];
            }
            string flyeffect = HashtableTool.GetVal(arrowConfig, "flyeffect", ((string)null));
            PerLoadEffect(flyeffect);
            string hiteffect = HashtableTool.GetVal(arrowConfig, "hiteffect", ((string)null));
            PerLoadEffect(hiteffect);
            string destoryeffect = HashtableTool.GetVal(arrowConfig, "destoryeffect", ((string)null));
            PerLoadEffect(destoryeffect);
            string trail = HashtableTool.GetVal(arrowConfig, "trail", ((string)null));
            if (!StringTool.IsNullOrEmpty(trail))
            {
                GameObject trailGo = EffectManager.current.trailPool.Get(trail);
                EffectManager.current.trailPool.MyDestory(trailGo, trailGo.name);
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as PerLoadArrow for a servant: one pooled instance, then its place,
    /// loop and destroy effects.
    /// </summary>
    private void PerLoadServant(string servant, Hashtable servantConfig = null)
    {
        if (!StringTool.IsNullOrEmpty(servant))
        {
            SkillServant skillServant = SkillServantManager.current.pool.Get(servant);
            SkillServantManager.current.pool.MyDestory(skillServant, skillServant.name);
            if (servantConfig == null)
            {
                servantConfig = GamePara.skillServant[servant];
            }
            string placeeffect = HashtableTool.GetVal(servantConfig, "placeeffect", ((string)null));
            PerLoadEffect(placeeffect);
            string loopeffect = HashtableTool.GetVal(servantConfig, "loopeffect", ((string)null));
            PerLoadEffect(loopeffect);
            string destoryeffect = HashtableTool.GetVal(servantConfig, "destoryeffect", ((string)null));
            PerLoadEffect(destoryeffect);
        }
    }

    /// <summary>
    /// Shared by every preload path; a null or empty name does nothing.
    /// </summary>
    void PerLoadEffect(string effect)
    {
        if (!StringTool.IsNullOrEmpty(effect))
        {
            FightEffect fightEffect = EffectManager.current.effectPool.Get(effect);
            EffectManager.current.effectPool.MyDestory(fightEffect, fightEffect.name);
        }
    }
    public MatchSuccessWgt()
    {
    }
}

/// <summary>
/// Card for a player on the local player's side. It starts at 0%, shows the name and the head for
/// roleid, and creates Star icons for the player's star tier.
/// </summary>
public class Team1PlayerTemp : MonoBehaviour
{
    public Star starTemp;
    public Transform starsPos;
    public Image head;
    public Text playerName;
    public Text progressLabel;

    public Text title;
    public Text subtitle;

    public void Load(Hashtable data)
    {
        progressLabel.text = 0 + "%";
        TrasformTool.ClearChildren(starsPos);
        playerName.text = HashtableTool.GetVal(data, "name", ((string)null));
        int roleId = HashtableTool.GetVal(data, "roleid", 0);
        int star = HashtableTool.GetVal(data, "star", 0);
        head.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, roleId.ToString());
        head.SetNativeSize();
        // The player's star value is a key into arenaTemplate, and the star field of that entry,
        // not the raw value, sets how many Star icons appear.
        Hashtable starConfig = GamePara.arenaTemplate[star];
        int star_ = HashtableTool.GetVal(starConfig, "star", 0);
        for (int i = 0; i < star_; i++)
        {
            Star s = Instantiate(starTemp);
            s.transform.SetParent(starsPos, false);
        }
    }

    public void SetProgress(int progress)
    {
        progressLabel.text = progress + "%";
    }
}

/// <summary>
/// Card for the other side; it is built and updated exactly like Team1PlayerTemp but placed under
/// team2Pos.
/// </summary>
public class Team2PlayerTemp : MonoBehaviour
{
    public Star starTemp;
    public Transform starsPos;
    public Image head;
    public Text playerName;
    public Text progressLabel;

    public Text title;
    public Text subtitle;
    public void Load(Hashtable data)
    {
        progressLabel.text = 0 + "%";
        TrasformTool.ClearChildren(starsPos);
        playerName.text = HashtableTool.GetVal(data, "name", ((string)null));
        int roleId = HashtableTool.GetVal(data, "roleid", 0);
        int star = HashtableTool.GetVal(data, "star", 0);
        head.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, roleId.ToString());
        head.SetNativeSize();
        Hashtable starConfig = GamePara.arenaTemplate[star];
        int star_ = HashtableTool.GetVal(starConfig, "star", 0);
        for (int i = 0; i < star_; i++)
        {
            Star s = Instantiate(starTemp);
            s.transform.SetParent(starsPos, false);
        }
    }

    public void SetProgress(int progress)
    {
        progressLabel.text = progress + "%";
    }
}
