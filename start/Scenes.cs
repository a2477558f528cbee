/*
 * The game's scenes. In Unity they are asset files that don't ship here; each builder below creates
 * the root objects of one scene with the game's own classes and wires their inspector fields as the
 * scene would. The engine stand-in calls a builder when SceneManager loads that scene's name, and
 * sends Awake and OnEnable once the builder is done. The program and the tests register the same
 * builders.
 */
using System.Collections.Generic;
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
        PlayerHost.RegisterScene("loginScene", () => Add<LoginUIManager>(Root("LoginUIManager")));
        PlayerHost.RegisterScene("mainScene", () => Add<MainUIManager>(Root("MainUIManager")));
        PlayerHost.RegisterScene("fightScene3D 003", BuildFight);
        // UnloadUnusedAssets' context menus load these two to clear the scene: they hold nothing.
        PlayerHost.RegisterScene("empty", () => { });
        PlayerHost.RegisterScene("empty2", () => { });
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
    /// "loading": LoadingManager and the LoadingWidget it opens, which is part of the scene, since
    /// no bundle is loaded yet when the game first comes here.
    /// </summary>
    static void BuildLoading()
    {
        Add<LoadingManager>(Root("LoadingManager"));
        Transform t = Root("LoadingWidget", true);
        var widget = Add<LoadingWidget>(t);
        widget.slider = Add<Slider>(UIChild("slider", t));
        widget.tip = Add<Text>(UIChild("tip", t));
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
        ui.ACanvas = MakeCanvas("ACanvas", ui.transform, ui.uiCamera);
        ui.SCanvas = MakeCanvas("SCanvas", ui.transform, ui.uiCamera);

        Transform console = UIChild("DebugConsole", ui.transform);
        Add<Canvas>(console);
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

        // The scene lists a prefab for each hero; here one per role of the config tables.
        var roles = new List<RoleController>();
        if (GamePara.roleTemplate != null)
        {
            foreach (int roleId in GamePara.roleTemplate.Keys)
            {
                var role = Asset<RoleController>("Role_" + roleId);
                role.roleId = roleId;
                roles.Add(role);
            }
        }
        Add<RoleManager>(Root("RoleManager")).roles = roles.ToArray();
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
