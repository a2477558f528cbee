/*
 * Handles scene changes and fight entry. LoadTask loads a scene with activation held back. While
 * it waits, it swaps the asset-bundle folders listed for that scene, unloads leftover bundles and
 * runs an optional extra load, then lets the scene activate, keeping one progress value up to
 * date. OpenDialogTask either builds a local fight against a mirrored NPC or runs matchmaking,
 * connects to the fight server and joins the room. Both paths end in StartFight, which fills
 * FightController's static fields and asks KLaunch to load the fight scene. OpenDialogTask and the
 * fight server's OnOpen handler share the fightServerOpen flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using PrideNor;
using UnityEngine.SceneManagement;

public static class LoadingConfig
{
    public const bool standalone = true;
    /// <summary>
    /// Maps a scene name to the bundle folder paths LoadTask swaps in. Keys must equal the level
    /// name passed to LoadTask exactly, including spaces; otherwise an error is logged and the
    /// folder swap is skipped.
    /// </summary>
    public static Dictionary<string, string[]> assetbundleFolders = new Dictionary<string, string[]>();

    static LoadingConfig()
    {
        assetbundleFolders["loginScene"] = new string[] { 
            "ui/zwidget/lazy",
            "sounds/ui/lazy"
        };

        assetbundleFolders["empty"] = new string[] { 
            "sounds/fight/"
        };

        assetbundleFolders["mainScene"] = new string[] { 
            "ImageAtlas/NewGlobal/",
            "ImageAtlas/HeroList/",
            "ImageAtlas/newhead02/",
            "ImageAtlas/SkillQualityUI/",
            "ImageAtlas/skill/",
            "ImageAtlas/global/",
            "ImageAtlas/PlayerHead/",
            "effects/ui/",
            "ui/zwidget/lazy",
            "ui/rolespine/",
            "sounds/ui/lazy",
            "imageatlas/rankicon/",
        };

        assetbundleFolders["fightScene3D 003"] = new string[] { 
            "ImageAtlas/fightstart/",
            "ImageAtlas/newhead/",
            "ImageAtlas/skill/",
            "ImageAtlas/Time/",
            "ui/fight/lazy",
            "sounds/fight/",
            "effects/fight/",
            "ImageAtlas/PlayerHead/",
            "ImageAtlas/newhead02/",
            "ImageAtlas/newglobal/",
            "sounds/ui/lazy",
            "ImageAtlas/global/",
            "ImageAtlas/SkillQualityUI/",
            "ImageAtlas/settlement/",
            "ImageAtlas/game/",
            "imageatlas/rankicon/",
        };
    }

    /// <summary>
    /// Fills totalRequest.progress in fixed bands, each scaled by rate: scene load 0–0.05, folder
    /// unload 0.05–0.1, folder loads 0.1–0.9 and bundle unload 0.9–1.0. customLoad then fills the
    /// rest from rate to 1, so rate below 1 leaves room for it. isDone is set only after activation
    /// has been allowed.
    /// </summary>
    public static IEnumerator LoadTask(MyLoadAsync totalRequest, string levelName, float rate = 1f, MyLoadAsync customLoad = null)
    {
        totalRequest.progress = 0;

        ZSoundTool.instance.Clear();
        //LoadScene
        AsyncOperation sceneAsync = SceneManager.LoadSceneAsync(levelName);
        // Holding activation keeps the old scene up while bundles are swapped. Unity stops the
        // reported progress at 0.9 in this state, which is why the loop waits for 0.9 and not 1.
        sceneAsync.allowSceneActivation = false;
        while (sceneAsync.progress < 0.9f)
        {
            yield return null;
            // Scene progress stops at 0.9, so this band reaches 0.045 × rate, not the full 0.05.
            totalRequest.progress = sceneAsync.progress * 0.05f * rate;
        }

        if (ZAssetBundle.current.manifest == null)
        {
            ZAssetBundle.current.LoadMainFest();
        }
        string[] folderNames;
        // The scene's folder list first goes to UnLoadFolder, then each entry is loaded in turn.
        if (assetbundleFolders.TryGetValue(levelName, out folderNames))
        {
                    
            //unload
            MyLoadAsync unloadFolderRequest = ZAssetBundle.current.UnLoadFolder(folderNames);
            while (!unloadFolderRequest.isDone)
            {
                yield return null;
                totalRequest.progress = (0.05f + unloadFolderRequest.progress * 0.05f) * rate;
            }

            //load
            for (int i = 0; i < folderNames.Length; i++)
            {
                // Each entry is split on '/' into bundle name, folder name and load type, so it
                // needs at least two slashes or index 2 throws. 'ui/zwidget/lazy' gives bundle
                // 'ui', folder 'zwidget', load type 'lazy'.
                string asName = folderNames[i].Split('/')[0];
                string folderName = folderNames[i].Split('/')[1];
                string loadType = folderNames[i].Split('/')[2];
                MyLoadAsync request = ZAssetBundle.current.LoadFolder(asName, folderName, loadType);
                while (!request.isDone)
                {
                    yield return null;
                    // Each folder gets an equal 0.8/N share, offset by the folders already done.
                    // With 4 folders, the second (i = 1) at half progress gives 0.1 + 1.5 × 0.2 =
                    // 0.4, times rate.
                    totalRequest.progress = (0.1f + (i + request.progress) * 0.8f / (folderNames.Length)) * rate;

                }

            }
        }
        else
        {
            // A scene with no entry still loads; only the folder swap is skipped.
            Debug.LogError("场景没有配置预加载assetbundleFolders信息:" + levelName);
        }

        MyLoadAsync unloadRequest = ZAssetBundle.current.UnLoadAssetBundles();
        while (!unloadRequest.isDone)
        {
            yield return null;
            totalRequest.progress = (0.9f + unloadRequest.progress * 0.1f) * rate;
        }
        //GC
        System.GC.Collect();
        totalRequest.progress = rate;

        if (customLoad != null)
        {
            // The customLoad enumerator is stepped by hand so each value it yields reaches Unity.
            // Its progress is mapped into the remaining 1 - rate: with rate 0.8 and custom
            // progress 0.5, the total is 0.8 + 0.5 × 0.2 = 0.9.
            while (customLoad.task.MoveNext())
            {
                yield return customLoad.task.Current;
                totalRequest.progress = rate + ((float)customLoad.progress * (1f - rate));
            }
        }


        // Activation is allowed only after every load above has finished. Two frames are then
        // waited before isDone is reported.
        sceneAsync.allowSceneActivation = true;
        yield return null;
        yield return null;
        totalRequest.isDone = true;
    }

    /// <summary>
    /// Starts a fight of the given type, calling Close on every failure path. Types in
    /// GamePara.FIGHT_SINGLE_TYPES skip matchmaking: the fight data is built locally and StartFight
    /// runs at once.
    /// </summary>
    public static IEnumerator OpenDialogTask(string type, System.Action Close)
    {
        if (GamePara.FIGHT_SINGLE_TYPES.Contains(type))
        {
            // Local fights get a random room id from 0 to 99, since integer Random.Range excludes
            // the upper bound.
            FightController.roomId = UnityEngine.Random.Range(0, 100);
			Hashtable data = new Hashtable();
            data["type"] = type;
            data["tick"] = DateTime.Now.Ticks;

            Hashtable myUser = new Hashtable();
            int myId = ZUserData.instance.userId;
            myUser["id"] = myId;
            myUser["info"] = HashtableTool.GetVal<string>(ZUserData.instance.GetUser(), "fight_1v1", null);
            Hashtable myForm = HashtableTool.HtClone(ZUserData.instance.GetCurrentFormation());
            int myRoleId = HashtableTool.GetVal<int>(myForm, "roleid", 0);
            myForm["rolelv"] = ZUserData.instance.GetRoleLv(myRoleId);
            myUser["roleid"] = myRoleId;
            myUser["name"] = HashtableTool.GetVal<string>(ZUserData.instance.GetUser(), "name", null);
            myUser["team"] = (int)FightTeam.left;
            object[] myMargeInfos = HashtableTool.ToArray<object>(ZUserData.instance.GetUserMargeInfos().ToArray());

            // The NPC opponent uses id -1 and mirrors the player's info, role, formation and marge
            // infos. Only the id, team, name and userid fields are changed.
            int npcId = -1;
            Hashtable npcUser = HashtableTool.HtClone(myUser);
            npcUser["id"] = npcId;
            npcUser["team"] = (int)FightTeam.right;
            npcUser["name"] = "训练员恩皮岁";
            Hashtable npcForm = HashtableTool.HtClone(myForm);
            npcForm["userid"] = npcId;

            object[] npcMargeInfos = new object[myMargeInfos.Length];
            for (int i = 0; i < myMargeInfos.Length; i++)
            {
                Hashtable margeInfo = HashtableTool.HtClone((Hashtable)myMargeInfos[i]);
                margeInfo["userid"] = npcId;
                npcMargeInfos[i] = margeInfo;
            }

            // users, formations and userMarges are all keyed by player id. idList puts the player
            // first, then the NPC, and StartFight reads it into FightController.idList.
            Hashtable usersData = new Hashtable();
            usersData[myId] = myUser;
            usersData[npcId] = npcUser;
            data["users"] = usersData;

            Hashtable formationsData = new Hashtable();
            formationsData[myId] = myForm;
            formationsData[npcId] = npcForm;
            data["formations"] = formationsData;

            string mapId = HashtableTool.GetVal<string>(GamePara.GetRoleTemplate(myRoleId), "mapid", null);
            data["mapL"] = data["mapR"] = mapId;

            data["idList"] = new object[] { myId, npcId };
            data["npcIds"] = new object[] { npcId };
			data["index"] = 1;

            Hashtable margeInfosData = new Hashtable();
            margeInfosData[myId] = myMargeInfos;
            margeInfosData[npcId] = npcMargeInfos;
            data["userMarges"] = margeInfosData;

            // NewGuideResetHT receives the finished data before StartFight, so a handler can
            // change entries in it.
            if (NewGuideResetHT != null)
            {
                if (GamePara.FIGHT_SINGLE_TYPES.Contains("1Tutorial"))
                {
                    NewGuideResetHT(data);
                }
            }
            StartFight(data);
            yield break;
        }

        CzfRequest req = CzfSingleton<KServer>.current.mainServer.MatchFight(CzfSingleton<KServer>.current.userId, type);
        yield return req;

        if (req.code != 0)
        {
            Debug.LogError("OpenDialogTask 1 " + req.data);
            Close();
            yield break;
        }

        // Here waitTime counts polls, not seconds. Each empty poll waits about one second, so 120
        // polls is roughly two minutes plus request time.
        float waitTime = 0;
        Hashtable heartRet;
        while (true)
        {
            CzfRequest req1 = CzfSingleton<KServer>.current.mainServer.MatchFightHert(CzfSingleton<KServer>.current.userId);
            yield return req1;

            if (req1.code != 0)
            {
                Debug.LogError("OpenDialogTask 2 " + req1.data);
                Close();
                yield break;
            }

            // A null or empty reply means no match yet. A non-empty table ends the loop and
            // supplies host, port and room_id.
            if (req1.data == null)
            {
                yield return new WaitForSeconds(1);
            }
            else
            {
                heartRet = (Hashtable)req1.data;
                if (heartRet.Count > 0)
                {
                    break;
                }
                else
                {
                    yield return new WaitForSeconds(1);
                }
            }

            waitTime++;
            //等待时间超过两分钟
            if (waitTime >= 120)
            {
                CzfSingleton<KServer>.current.mainServer.StopMatchFight(CzfSingleton<KServer>.current.userId, type);
                Close();
                ZUITool.instance.DialogOpen("匹配时间超时!");
                yield break;
            }
        }

        string host;
        int port;
        if (CzfSingleton<KServer>.current.useIPV6)
        {
            host = HashtableTool.GetVal<string>(heartRet, "ipv6host", null);
            port = HashtableTool.GetVal<int>(heartRet, "ipv6port", 0);
        }
        else
        {
            host = HashtableTool.GetVal<string>(heartRet, "host", null);
            port = HashtableTool.GetVal<int>(heartRet, "port", 0);
        }
        int roomId = HashtableTool.GetVal<int>(heartRet, "room_id", 0);

        FightController.roomId = roomId;

        // The flag is reset so a true left from an earlier connection can't skip the wait. The
        // handler is removed before it is added, so repeated calls don't stack it.
        fightServerOpen = false;
        CzfSingleton<KServer>.current.fightServer.OnOpen -= FightServerOpen;
        CzfSingleton<KServer>.current.fightServer.OnOpen += FightServerOpen;
        if (CzfSingleton<KServer>.current.fightServer.Connect(host, port) != CzfErrorCode.NO_ERROR)
        {
            CzfSingleton<KServer>.current.mainServer.StopMatchFight(CzfSingleton<KServer>.current.userId, type);
            Close();
            yield break;
        }

        waitTime = 0;
        while (!fightServerOpen)
        {
            // Unlike the polling loop, this wait is measured by summing Time.deltaTime.
            waitTime += Time.deltaTime;
            //等待时间超过两分钟
            if (waitTime >= 120)
            {
                CzfSingleton<KServer>.current.mainServer.StopMatchFight(CzfSingleton<KServer>.current.userId, type);
                Close();
                ZUITool.instance.DialogOpen("匹配时间超时!");
                yield break;
            }
            yield return null;
        }


        // Once connected, the client logs in with its user id, then joins the matched room.
        // InRoom's reply is the fight data passed to StartFight.
        CzfRequest req2 = CzfSingleton<KServer>.current.fightServer.Invok("MLogin", new object[] { CzfSingleton<KServer>.current.userId });
        yield return req2;
        if (req2.code != 0)
        {
            Debug.LogError("OpenDialogTask 3 " + req2.data);
            Close();
            yield break;
        }

        CzfRequest req3 = CzfSingleton<KServer>.current.fightServer.Invok("InRoom", new object[] { roomId });
        yield return req3;
        if (req3.code != 0)
        {
            Debug.LogError("OpenDialogTask 4 " + req3.data);
            Close();
            yield break;
        }

        StartFight((Hashtable)req3.data);

    }

    static bool fightServerOpen = false;

    static void FightServerOpen(CzfNetClient client)
    {
        fightServerOpen=true;
    }

    /// <summary>
    /// Clears UI and sounds, then stores the data, idList, type and tick in FightController before
    /// the fight scene is requested. controlRoleId is always the local user id.
    /// </summary>
    public static void StartFight(Hashtable ht)
    {
        ZUITool.instance.UnLoadAllUI(true);
        ZSoundTool.instance.Clear();

        long tick = HashtableTool.GetVal<long>(ht, "tick", 0);
        List<int> ids = HashtableTool.ToList<int>(ht["idList"]);

        FightController.data = ht;
        FightController.controlRoleId = ZUserData.instance.userId;
        FightController.idList = ids;
        FightController.type = HashtableTool.GetVal<string>(ht, "type", null);
        FightController.SetRandomTick(tick);

        ZUITool.instance.CloseLucidMask();
        
        KLaunch.instance.LoadLevel("fightScene3D 003");
         
    }

    /// <summary>
    /// 新手指导重置Hashtable的回调函数
    /// </summary>
    public static CzfEvent<Hashtable> NewGuideResetHT;
}
