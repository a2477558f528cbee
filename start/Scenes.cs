/*
 * The game's scenes. In Unity they are asset files that don't ship here; each builder below creates
 * the root objects of one scene with the game's own classes and wires their inspector fields as the
 * scene would. The engine stand-in calls a builder when SceneManager loads that scene's name, and
 * sends Awake and OnEnable once the builder is done. The program and the tests register the same
 * builders.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The scene the player loads first: the one with KLaunch, which carries the game on.
    /// </summary>
    public const string First = "launch";

    /// <summary>
    /// MainServer's address (its inspector field), the main server's HTTP root.
    /// </summary>
    public static string MainAddress = "http://127.0.0.1:8001/";

    /// <summary>
    /// The CzfNetClient that KServer's two managers use: tcp, pridenor or raknet.
    /// </summary>
    public static string Transport = "tcp";

    public static void Register(string mainAddress, string transport)
    {
        MainAddress = mainAddress;
        Transport = transport;
        PlayerHost.RegisterScene(First, BuildLaunch);
        PlayerHost.RegisterScene("loading", BuildLoading);
        PlayerHost.RegisterScene("loginScene", BuildLogin);
        PlayerHost.RegisterScene("mainScene", BuildMain);
        PlayerHost.RegisterScene("fightScene3D 003", BuildFight);
        PlayerHost.RegisterScene("empty", BuildTools);
        PlayerHost.RegisterScene("empty2", BuildTools);
    }

    /// <summary>
    /// The first scene: KLaunch and the objects the game reaches through instance/current statics.
    /// All of them are children of KLaunch, which DontDestroyOnLoad keeps across scenes.
    /// </summary>
    static void BuildLaunch()
    {
        Transform launch = Root("KLaunch");

        // One protocol object for both connections: the fight frames arrive on fightServer while
        // FightController listens on manager.proto.
        var kServer = Add<KServer>(Child("KServer", launch));
        var proto = Add<KNETProtocol>(kServer.transform);
        kServer.manager = NetManager("manager", kServer.transform, proto);
        kServer.fightServer = NetManager("fightServer", kServer.transform, proto);
        var mainServer = Add<MainServer>(Child("MainServer", launch));
        mainServer.proto = proto;
        mainServer.mainAddress = MainAddress;
        kServer.mainServer = mainServer;

        Add<ZServer>(Child("ZServer", launch));
        Add<ZUserData>(Child("ZUserData", launch));
        Add<CheckConnect>(Child("CheckConnect", launch));
        Add<CzfFixedUpdateManager>(Child("CzfFixedUpdateManager", launch));
        Add<NewGuiderController>(Child("NewGuiderController", launch));
        Add<ZAssetBundle>(Child("ZAssetBundle", launch));
        Add<ZResTool>(Child("ZResTool", launch)).uiGray = Asset<Material>("UIGray");
        var soundTool = Add<ZSoundTool>(Child("ZSoundTool", launch));
        soundTool.music = Add<AudioSource>(Child("music", soundTool.transform));
        soundTool.music.loop = true;
        soundTool.sound = Add<AudioSource>(Child("sound", soundTool.transform));

        // The fight's asset caches: LoadingWidget clears them and MatchLoadingWgt fills them in
        // the loading scene, and the fight scene uses them, so they outlive both.
        Add<SkillAllManager>(Child("SkillAllManager", launch));
        Add<ModelManager>(Child("ModelManager", launch));
        Add<SkillAffixManager>(Child("SkillAffixManager", launch));
        Add<SkillArrowManager>(Child("SkillArrowManager", launch));
        Add<SkillServantManager>(Child("SkillServantManager", launch));
        Add<SkillManager>(Child("SkillManager", launch));
        Add<EffectManager>(Child("EffectManager", launch));

        Add<EventSystem>(Child("EventSystem", launch));
        BuildUI(launch);

        Add<KLaunch>(launch);
    }

    /// <summary>
    /// "empty" and "empty2", the scenes that UnloadUnusedAssets' context menus switch between (KLaunch
    /// loads "empty" as any level): the small tools, each on an object of its own as a test scene holds
    /// them, under a main camera.
    /// </summary>
    static void BuildTools()
    {
        var camera = Add<Camera>(Root("Main Camera"));
        camera.gameObject.tag = "MainCamera";
        camera.orthographic = true;
        camera.transform.position = new Vector3(0, 0, -10);
        Add<UnloadUnusedAssets>(Root("Tools"));
        var spin = Add<AraSamples.Rotation>(Root("Spin"));
        spin.axis = Vector3.forward;
        spin.speed = 90;
        Transform drag = Root("Drag");
        Add<BoxCollider2D>(drag);
        Add<AraSamples.ObjectDragger>(drag);
        Add<MeshManager>(Root("MeshManager")).initCount = 10;
        Transform broken = Root("Broken");
        Add<SpriteRenderer>(broken).sprite = Asset<Sprite>("Stone");
        Add<BreakSprite>(broken);
        Transform cut = Root("Cut");
        Add<SpriteRenderer>(cut).sprite = Asset<Sprite>("Wall");
        Add<LoadMultipleSprite>(cut);
        var effect = Add<EffectTest>(Root("Effect"));
        effect.effect01 = Add<TestTrail>(Root("Trail"));
        effect.spine = Add<SkeletonAnimation>(Root("Hero")).gameObject;
    }

    /// <summary>
    /// "loading": LoadingManager and the LoadingWidget it opens, which is part of the scene, since
    /// no bundle is loaded yet when the game first comes here.
    /// </summary>
    static void BuildLoading()
    {
        FightPrefabs();
        Add<LoadingManager>(Root("LoadingManager"));
        Transform t = Root("LoadingWidget", true);
        var widget = Add<LoadingWidget>(t);
        widget.slider = Add<Slider>(UIChild("slider", t));
        widget.tip = Add<Text>(UIChild("tip", t));
    }

    /// <summary>
    /// "loginScene": LoginUIManager, which opens LoginWidget. The widget's register form is saved
    /// hidden (its button opens it), each check text on the background that the form shows and hides.
    /// </summary>
    static void BuildLogin()
    {
        var register = CzfSingleton<ZAssetBundle>.current.GetAsset<GameObject>("UI", "ZWidget", "LoginWidget").GetComponent<LoginWidget>().registerWgt;
        register.checkName.transform.SetParent(register.checkNameBg.transform, false);
        register.checkAccount.transform.SetParent(register.checkAccountBg.transform, false);
        register.checkPassword.transform.SetParent(register.checkPasswordBg.transform, false);
        register.gameObject.SetActive(false);
        Add<LoginUIManager>(Root("LoginUIManager"));
    }

    /// <summary>
    /// "mainScene": MainUIManager. The hero figures that BaseWidget shows (Resources RoleSpine02/id)
    /// name their Spine animations in the prefab; here one name each. MainWidge tells its tab
    /// buttons apart by their object names in the prefab (from the bundle the loading scene loaded).
    /// </summary>
    static void BuildMain()
    {
        var main = CzfSingleton<ZAssetBundle>.current.GetAsset<GameObject>("UI", "ZWidget", "MainWidge").GetComponent<MainWidge>();
        main.shopBtn.name = "ShopBtn";
        main.skillBtn.name = "SkillBtn";
        main.socialBtn.name = "SocialBtn";
        if (GamePara.roleTemplate != null)
        {
            foreach (int roleId in GamePara.roleTemplate.Keys)
            {
                var role = Asset<RectTransform>("RoleSpine02/" + roleId).GetComponent<RoleAnimation>();
                role.idelName = "idle";
                role.attackName = "attack";
                role.moveName = "move";
            }
        }
        BuildHeroScreens(main);
        // The mail, chat, player-info and setting dialogs are saved hidden; a prefab's button opens them.
        foreach (Component dialog in new Component[] { main.mailDialog, main.chatDialog, main.playerMessageBg, main.settingWidget })
        {
            dialog.gameObject.SetActive(false);
        }
        Add<MainUIManager>(Root("MainUIManager"));
    }

    /// <summary>
    /// The hero, skill, shop and rank screens as their prefabs hold them: the tile, card, row and
    /// attribute templates are prefabs of their own (not children that run with the screen), the
    /// dialogs and the skill page start hidden, the skill badge counts (MainWidge's and a hero
    /// tile's) sit in badges that their screens show and hide, a skill card's fragment count sits in
    /// its fragment bar and its in-use mark starts hidden, and the ranking list scrolls a viewport of
    /// rows (NewRankListTemp, the rows GetRankInfos gives).
    /// </summary>
    static void BuildHeroScreens(MainWidge main)
    {
        var list = main.rankWidget.btn1Panel.scrollViewList;
        if (list.scrollRect != null)
        {
            return;
        }
        var hero = CzfSingleton<ZAssetBundle>.current.GetAsset<GameObject>("UI", "ZWidget", "HeroWidget").GetComponent<HeroWidget>();
        var heroList = CzfSingleton<ZAssetBundle>.current.GetAsset<GameObject>("UI", "ZWidget", "HeroListWidget").GetComponent<HeroListWidget>();
        var shop = CzfSingleton<ZAssetBundle>.current.GetAsset<GameObject>("UI", "ZWidget", "ShopWidget").GetComponent<ShopWidget>();
        foreach (Text count in new[] { main.skillCanLvUpCount, main.skillNewCount })
        {
            count.transform.SetParent(UIChild(count.name + "Bg", main.transform), false);
        }
        hero.heroTemp.skillCanLvUpCount.transform.SetParent(hero.heroTemp.skillCanLvUpparent.transform, false);
        hero.heroTemp.skillNewCount.transform.SetParent(hero.heroTemp.skillNewparent.transform, false);
        MargeSkill card = hero.skillPanel.margeSkillTemp;
        card.margeChipsSlider.transform.SetParent(card.chipSliderBg.transform, false);
        card.chipsNum.transform.SetParent(card.chipSliderBg.transform, false);
        card.usingImg.gameObject.SetActive(false);
        foreach (Component template in new Component[] { hero.heroTemp, hero.heroSkinTemp, hero.castleSkinTemp, hero.roleInfo.attribute,
            hero.skillPanel.heroSkillTemp, hero.skillPanel.margeSkillTemp, hero.skillInfoDialog.attributesTemp, hero.skillInfoDialog.matirialTemp,
            heroList.heroListTemp, heroList.heroBg, shop.boughtDialog.margeTemp, shop.boughtDialog.materialTemp, main.rankDialog.rankTemp })
        {
            template.transform.SetParent(null, false);
        }
        foreach (Component hidden in new Component[] { hero.skillPanel, hero.skillInfoDialog, shop.boughtDialog, main.rankWidget, main.rankDialog })
        {
            hidden.gameObject.SetActive(false);
        }
        RectTransform view = Asset<RectTransform>("RankScrollView");
        view.sizeDelta = new Vector2(700, 400);
        view.SetParent(list.transform, false);
        list.scrollRect = view.gameObject.AddComponent<ScrollRect>();
        // A vertical list's content and rows hang from their tops: LoopScrollViewV lays the rows
        // downward from the content's top, which starts at the view's top.
        RectTransform content = list.scrollRect.content;
        content.anchorMin = content.anchorMax = content.pivot = new Vector2(0.5f, 1);
        content.anchoredPosition = Vector2.zero;
        RectTransform row = Asset<RectTransform>("NewRankListTemp");
        row.anchorMin = row.anchorMax = row.pivot = new Vector2(0.5f, 1);
        row.sizeDelta = new Vector2(700, 80);
        list.prefab = row.gameObject.AddComponent<NewRankListTemp>();
    }

    static CzfNetManager NetManager(string name, Transform parent, CzfProtocol proto)
    {
        Transform t = Child(name, parent);
        var manager = Add<CzfNetManager>(t);
        manager.proto = proto;
        switch (Transport)
        {
            case "pridenor":
                manager.client = Add<global::PrideNorClient>(t);
                break;
            case "raknet":
                manager.client = Add<CzfRakNetClient>(t);
                break;
            default:
                manager.client = Add<AssemblyCSharp.CzfTcpClient>(t);
                break;
        }
        return manager;
    }

    /// <summary>
    /// ZUITool with its camera, the two canvases the widgets and dialogs open on, and the
    /// DebugConsole, hidden until the config's debug shows it.
    /// </summary>
    static void BuildUI(Transform launch)
    {
        var ui = Add<ZUITool>(Child("ZUITool", launch));
        ui.uiCamera = Add<Camera>(Child("UICamera", ui.transform));
        ui.uiCamera.orthographic = true;
        // The canvases lie in front of the camera, one unit a screen pixel, as a camera canvas at its plane distance.
        ui.uiCamera.orthographicSize = Screen.height / 2f;
        ui.uiCamera.transform.localPosition = new Vector3(0, 0, -100);
        ui.ACanvas = MakeCanvas("ACanvas", ui.transform, ui.uiCamera);
        ui.SCanvas = MakeCanvas("SCanvas", ui.transform, ui.uiCamera);
        BuildScreens(MakeCanvas("Screens", ui.transform, ui.uiCamera).transform);

        Transform console = UIChild("DebugConsole", ui.transform);
        Add<Canvas>(console).worldCamera = ui.uiCamera;
        ui.console = Add<DebugConsole>(console);
        ui.console.myCamera = ui.uiCamera;
        ui.console.scrollRect = Add<ScrollRect>(UIChild("ScrollView", console));
        Transform content = UIChild("Content", ui.console.scrollRect.transform);
        Add<Text>(content);
        ui.console.scrollRect.content = (RectTransform)content;
        ui.console.scrollRect.gameObject.SetActive(false);
        ui.console.openBtn = Add<Button>(UIChild("OpenBtn", console));
        ui.console.closeBtn = Add<Button>(UIChild("CloseBtn", console));
        ui.console.clearBtn = Add<Button>(UIChild("ClearBtn", console));
        console.gameObject.SetActive(false);

        // The guide's overlay prefab (ZUITool.OpenNewGuide): a widget whose mark and hidden
        // control-mode panel holds two cards (a frame and an icon image each) and the confirm button.
        var guide = Asset<NewGuider>("ZDialog/NewGuide");
        if (guide.modelClickButton.transform.parent != guide.modelSelectPanel)
        {
            guide.gameObject.AddComponent<RectTransform>();
            foreach (RectTransform card in new[] { guide.leftModeRect, guide.rightModeRect })
            {
                card.SetParent(guide.modelSelectPanel, false);
                Add<Image>(UIChild("frame", card));
                Add<Image>(UIChild("icon", card));
            }
            guide.modelClickButton.transform.SetParent(guide.modelSelectPanel, false);
            guide.modelSelectPanel.gameObject.SetActive(false);
            guide.mark.gameObject.SetActive(false);
            // The speech bubble moves and hides with the ghost, and the text grows with the bubble.
            guide.tipLabelBg1.SetParent(guide.ghostImg1, false);
            guide.tipLabel.transform.SetParent(guide.tipLabelBg1, false);
        }
    }

    /// <summary>
    /// The screens that only a prefab's button opens (nothing in the code reaches them): each a
    /// copy of its prefab, hidden until a call opens it.
    /// </summary>
    static void BuildScreens(Transform screens)
    {
        var prefabs = new Component[]
        {
            Asset<AddFriendDialog>("AddFriendDialog"), Asset<ApplyMessageBg>("ApplyMessageBg"),
            Asset<FriendMessageBg>("FriendMessageBg"), Asset<MyFriendTemp>("MyFriendTemp"),
            Asset<ZExitDialog>("ZExitDialog"), Asset<QuestionnaireDialog>("QuestionnaireDialog"),
            Asset<PlayerFightDataDialog>("PlayerFightDataDialog"), Asset<ChallengeWidget>("ChallengeWidget"),
            Asset<SettlementWidget>("SettlementWidget"), Asset<MatchSuccessWgt>("MatchSuccessWgt")
        };
        // The inspector's values: the challenge kinds, the challenge's inner dialogs saved hidden,
        // and a box for each of a formation's four skills on the settlement rows.
        var challenge = (ChallengeWidget)prefabs[7];
        challenge.timeActivity.type = 1;
        challenge.lastChallenge.type = 2;
        challenge.classicsChallenge.type = 3;
        challenge.widget02.gameObject.SetActive(false);
        challenge.widget03.gameObject.SetActive(false);
        var settlement = (SettlementWidget)prefabs[8];
        foreach (var row in new MonoBehaviour[] { settlement.userTemp, settlement.animyTemp })
        {
            var boxes = row is UserTemp ? ((UserTemp)row).margeTakes : ((AnimyTemp)row).margeTakes;
            while (boxes.Count < 4)
            {
                boxes.Add(Object.Instantiate(Asset<UserTakeMarge>("UserTakeMarge"), row.transform, false));
            }
        }
        foreach (var prefab in prefabs)
        {
            prefab.gameObject.SetActive(false);
            Object.Instantiate(prefab.gameObject, screens, false).name = prefab.name;
        }
    }

    static Canvas MakeCanvas(string name, Transform parent, Camera camera)
    {
        Transform t = UIChild(name, parent);
        var canvas = Add<Canvas>(t);
        canvas.worldCamera = camera;
        Add<CanvasScaler>(t);
        Add<GraphicRaycaster>(t);
        return canvas;
    }

    /// <summary>
    /// "fightScene3D 003": FightController with its camera, map and the canvas in front of the
    /// fight, and the fight's managers and pools.
    /// </summary>
    static void BuildFight()
    {
        // The scene lists a prefab for each hero; here one per role of the config tables.
        // RoleManager starts before FightController, which asks it for them in its Start.
        var roles = new List<RoleController>();
        if (GamePara.roleTemplate != null)
        {
            foreach (int roleId in GamePara.roleTemplate.Keys)
            {
                roles.Add(Role(roleId));
            }
        }
        Add<RoleManager>(Root("RoleManager")).roles = roles.ToArray();
        // No bundle ships to list its folders' assets, so the fight's effects (ZResTool.GetFightEffect)
        // are read from the folder one by one as they are asked for, as a lazy folder is.
        CzfSingleton<ZAssetBundle>.current.LoadFolder("Effects", "Fight", "lazy");
        FightWidget(CzfSingleton<ZAssetBundle>.current.GetAsset<GameObject>("UI", "fight", "GameWidget").GetComponent<GameWidget>());

        var camera = Add<Camera>(Root("FightCamera"));
        camera.gameObject.tag = "MainCamera";
        camera.orthographic = true;
        camera.transform.position = new Vector3(0, 0, -10);

        var map = Add<FightMap>(Root("FightMap"));
        map.left = Child("left", map.transform);
        map.right = Child("right", map.transform);

        Transform before = Root("BeforeCanvas", true);
        var beforeCanvas = Add<Canvas>(before);
        Add<SetCamera>(before);

        var controller = Add<FightController>(Root("FightController"));
        controller.fightCamera = camera;
        controller.fightMap = map;
        controller.beforeCanvas = beforeCanvas;

        var frameSync = Add<FrameSync>(Root("FrameSync"));
        frameSync.debug = false;
        Add<MyPhysic2D>(Root("MyPhysic2D"));
        Add<FResTool>(Root("FResTool"));
        Add<FightPool>(Root("FightPool"));
        Add<FightUIPool>(Root("FightUIPool"));
        Add<BgLoad>(Root("BgLoad"));

        // The energy balls appear in the box of this collider; only its size is read, so it is
        // left out of the physics queries.
        Transform balls = Root("EnergyBallCreater");
        balls.position = new Vector3(0, 2, 0);
        var box = Add<BoxCollider2D>(balls);
        box.size = new Vector2(16, 8);
        box.enabled = false;
        Add<EnergyBallCreater>(balls);

        var harmNumbers = Add<HarmNumberManager>(Root("HarmNumberManager"));
        harmNumbers.template = Asset<HarmNum>("HarmNum");
    }

    /// <summary>
    /// The fight's prefabs, where a blank placeholder can't do: the maps' stages and where the heroes
    /// stand, and the colliders and hp of the skills' models. The loading scene makes them before
    /// MatchLoadingWgt loads them, once the config tables are there; each is made once.
    /// </summary>
    static void FightPrefabs()
    {
        if (GamePara.roleTemplate == null || GamePara.skillServant == null || GamePara.skillArrow == null)
        {
            return;
        }
        foreach (Hashtable role in GamePara.roleTemplate.Values)
        {
            var map = Asset<LoadMap>("Fight/Maps/" + HashtableTool.GetVal<string>(role, "mapid", null));
            if (map.downCells != null)
            {
                continue;
            }
            // The left map sits at x -MapPos0 (-50) and the right one, mirrored, at +50 (a stage's
            // box shrinks to 0.8 of the cell's): the ground's surface at y -2, over the hero a middle
            // platform (surface 1) and, half over its outer end, the top one (surface 3, at x ±13.9),
            // each a jump above the last, where the new-player guide's fights place and send the heroes.
            Part("roleCreatePos", map.transform).localPosition = new Vector3(40, -2, 0);
            Add<RoleCreatePos>(map.transform.Find("roleCreatePos"));
            Transform stage = Part("stage", map.transform);
            Add<LoadStage>(stage);
            map.downCell = Cell(stage, "down", new Vector2(40, -2.8f), new Vector2(16, 2));
            map.downCells = new LoadStageCell[] { map.downCell };
            Cell(stage, "up1", new Vector2(39, 0.8f), new Vector2(5, 0.5f));
            Cell(stage, "up2", new Vector2(36.1f, 2.8f), new Vector2(4, 0.5f));
            PlayerHost.Complete(map.gameObject);
        }
        foreach (Hashtable servant in GamePara.skillServant.Values)
        {
            string id = HashtableTool.GetVal<string>(servant, "id", null);
            GameObject model = Asset<GameObject>("SkillPrefab/Models/" + HashtableTool.GetVal<string>(servant, "boxid", null));
            if (model.GetComponents<SkillServant>().Length > 0)
            {
                continue;
            }
            Add<SkillServant>(model.transform);
            if (id.StartsWith("YP_Stage"))
            {
                Drop(Add<Stage>(model.transform).servant);
            }
            if (id == "YP_Rune")
            {
                Add<Rune>(model.transform);
            }
            Collider(model.transform, Vector2.one);
            Add<SkeletonAnimation>(Part("spine", model.transform));
            if (HashtableTool.GetVal<float>(servant, "hp", 0) > 0)
            {
                Add<HarmAble>(model.transform);
                if (HashtableTool.GetVal<string>(servant, "tag", null) == "energy")
                {
                    Add<HpSlider>(model.transform);
                    Add<EnergyBall>(model.transform);
                }
                else
                {
                    Add<HpSlider>(Part("hp", model.transform));
                }
            }
            PlayerHost.Complete(model);
        }
        foreach (Hashtable arrow in GamePara.skillArrow.Values)
        {
            GameObject model = Asset<GameObject>("SkillPrefab/Models/" + HashtableTool.GetVal<string>(arrow, "boxid", null));
            if (model.GetComponents<SkillArrow>().Length == 0)
            {
                Add<SkillArrow>(model.transform);
                Collider(model.transform, new Vector2(1, 0.3f));
                PlayerHost.Complete(model);
            }
        }
    }

    /// <summary>
    /// The fight's HUD: the particle effects its scripts find by name, and the merge button's icon
    /// that the guide's hole finds (NewGuiderController page 234).
    /// </summary>
    static void FightWidget(GameWidget widget)
    {
        if (widget.skillTemp.effecfPos.Find("ANNL_fx") != null)
        {
            return;
        }
        Add<ParticleSystem>(Part("ANNL_fx", widget.skillTemp.effecfPos));
        Add<ParticleSystem>(Part("uiY_kl_fx", widget.fightTopUI.effectPos));
        Part("SkillIcon", widget.fightTopUI.margeBtnTemp.transform).gameObject.AddComponent<RectTransform>();
    }

    /// <summary>
    /// A box that MyPhysic2D tests, whose owner MyCollider2D finds in its parents.
    /// </summary>
    static BoxCollider2D Collider(Transform t, Vector2 size)
    {
        var box = Add<BoxCollider2D>(t);
        box.size = size;
        Drop(Add<MyCollider2D>(t)._owner);
        return box;
    }

    /// <summary>
    /// A placeholder's child for a field that the game sets as it runs: the prefab leaves it empty.
    /// </summary>
    static void Drop(Component filled)
    {
        if (filled != null)
        {
            Object.DestroyImmediate(filled.gameObject);
        }
    }

    static LoadStageCell Cell(Transform stage, string name, Vector2 position, Vector2 size)
    {
        Transform t = Part(name, stage);
        t.localPosition = position;
        Add<BoxCollider2D>(t).size = size;
        return Add<LoadStageCell>(t);
    }

    /// <summary>
    /// A hero's prefab: its Spine figure, the box it is hit in, its hp bar and name over it.
    /// </summary>
    static RoleController Role(int roleId)
    {
        var role = Asset<RoleController>("Role_" + roleId);
        role.roleId = roleId;
        if (role.GetComponents<RoleBase>().Length == 0)
        {
            var roleBase = Add<RoleSpineBase>(role.transform);
            Drop(roleBase.role);
            Drop(roleBase.roleTrans);
            Collider(role.harmAble.transform, new Vector2(1, 2)).offset = new Vector2(0, 1);
            role.arrowPos.localPosition = role.bowPos.localPosition = role.rHandPos.localPosition = new Vector3(0.5f, 1.2f, 0);
            role.harmNumPos.localPosition = new Vector3(0, 2.5f, 0);
            var hp = Add<HpSlider>(Part("hp", role.transform));
            hp.isHidden = false;
            Add<Image>(hp.template.fillRect);
            hp.sprites = new Sprite[] { Asset<Sprite>("hp own"), Asset<Sprite>("hp ally"), Asset<Sprite>("hp enemy") };
            Add<Text>(Add<NameShow>(Part("name", role.transform)).template.transform);
            Add<SkeletonAnimation>(Part("spine", role.transform));
            PlayerHost.Complete(role.gameObject);
        }
        return role;
    }

    static int parts;

    /// <summary>
    /// A child of a prefab: a blank placeholder of its own, moved under the prefab.
    /// </summary>
    static Transform Part(string name, Transform prefab)
    {
        Transform t = Asset<Transform>("part " + ++parts + "/" + name);
        t.SetParent(prefab, false);
        return t;
    }

    /// <summary>
    /// An asset the scene refers to. No art ships, so it is the engine stand-in's blank
    /// placeholder of that type.
    /// </summary>
    static T Asset<T>(string name) where T : Object
    {
        return Resources.Load<T>(name);
    }

    static Transform Root(string name, bool ui = false)
    {
        return ui ? UIChild(name, null) : Child(name, null);
    }

    static Transform Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.transform;
    }

    static Transform UIChild(string name, Transform parent)
    {
        var go = new GameObject(name);
        var rect = go.AddComponent<RectTransform>();
        rect.SetParent(parent, false);
        return rect;
    }

    static T Add<T>(Transform t) where T : Component
    {
        return t.gameObject.AddComponent<T>();
    }
}
