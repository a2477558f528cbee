/*
 * Loads client resources from two sources and returns ready-to-use copies. UI panels, effect and
 * trail prefabs and atlas sprites come from ZAssetBundle by bundle, folder and asset name. Role
 * models, platforms, aim trails, rank animations and fonts come from Resources paths. Prefab
 * loaders instantiate the result, copy the source name onto the clone and, for panels and effects,
 * attach it to a parent. The quality, reward and rank helpers all go through GetSprite, and the
 * reward helpers parse a comma-separated string whose first field selects the type. A static list
 * of skill ids raises OnSkillIdListChange after each add or remove, and Awake must run first
 * because the quality helpers read instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class ZResTool : MonoBehaviour {
    public static ZResTool instance;
    const string widgetAssetName = "UI";
    const string widgetFolderName = "ZWidget";
    const string fightWidgetFolderName = "fight";
    const string spritePath = "ImageAtlas";
    public Material uiGray;

    const string rolePath02 = "RoleSpine02/";

    const string effectAssertName = "Effects";
    const string effectFolderName = "UI";
    const string fightEffectFolderName = "Fight";
    const string tailFolderName = "Trail";

    const string aimEffect = "ZhunXinEffect/";
    const string taizi = "Taizi/";
    const string font = "NewFont/";

    /// <summary>
    /// Panel names that load from the fight folder instead of ZWidget; GetWidget looks up any other
    /// name in ZWidget.
    /// </summary>
    List<string> fightWidget = new List<string>() { "GameWidget" , "GameWidget_X", "SettlementWidget", "SettlementWidget_X" };

    public CzfEvent OnSkillIdListChange;

    /// <summary>
    /// Static, so it is shared by every ZResTool and survives a new instance replacing the old one;
    /// duplicates are allowed because AddSkillId never checks for them.
    /// </summary>
    public static List<int> skillIdList = new List<int>();

    void Awake () {
        instance = this;
	}
    /// <summary>
    /// 根据exel文件生成的枚举名创建预制组件 基础预制体 加载Ui控件
    /// </summary>
    /// <param name="name"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public ZWidgetBase GetWidget(string name, Transform parent = null) {
        // Both folders sit under the UI bundle: SettlementWidget resolves to
        // UI/fight/SettlementWidget, and any name not in fightWidget resolves to
        // UI/ZWidget/<name>.
        string folderName = widgetFolderName;
        if (fightWidget.Contains(name)) {
            folderName = fightWidgetFolderName;
        }
        GameObject sourcePrefab = CzfSingleton<ZAssetBundle>.current.GetAsset<GameObject>(widgetAssetName, folderName, name);
        // A missing asset and an asset without a ZWidgetBase component both end here as null, so
        // the caller gets null rather than an exception.
        ZWidgetBase sourceWidget = sourcePrefab == null ? null : sourcePrefab.GetComponent<ZWidgetBase>();
		if (sourceWidget == null) {
			Debug.LogError ("Prefab not found at path " + StringTool.CzfFormat("{0}/{1}/{2}", effectAssertName, effectFolderName, name));
			return null;
		}
		ZWidgetBase newWidget = Instantiate(sourceWidget) as ZWidgetBase;
		// Instantiate appends "(Clone)" to the copy's name; copying the source name keeps the
		// panel findable by its plain name.
		newWidget.name = sourceWidget.name;
		if (parent == null) {
            // Without a parent, the two match-loading panels go on SCanvas and every other panel
            // goes on ACanvas, so ZUITool.instance must already exist.
            if (name == "MatchLoadingWgt" || name== "MatchLoadingWgt_X")
                parent = ZUITool.instance.SCanvas.transform;
            else
                parent = ZUITool.instance.ACanvas.transform;
        }
        // worldPositionStays is false so the panel keeps the local layout saved in the prefab; it
        // is then activated so a prefab saved inactive still shows.
        newWidget.transform.SetParent (parent, false);
		newWidget.gameObject.SetActive (true);

		return newWidget;
	}
    /// <summary>
    /// 根据EXEL生成的枚举名加载名称图片
    /// </summary>
    /// <param name="atlas"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public Sprite GetSprite(AtlasType atlas, string name) {
        // The enum member's name is the folder inside the ImageAtlas bundle; for example,
        // (AtlasType.ItemIcon, "001") loads ImageAtlas/ItemIcon/001.
        Sprite icon = CzfSingleton<ZAssetBundle>.current.GetAsset<Sprite>(spritePath, atlas.ToString(), name);
        if (icon == null)
        {
            Debug.LogError("找不到图片,path=ImageAtlas/" + atlas.ToString() + "/" + name);
            return null;
        }

        return icon;
    }
    /// <summary>
    /// 获取带粒子效果的角色模型
    /// </summary>
    /// <param name="roleId"></param>
    /// <returns></returns>
    public RectTransform GetRole02(int roleId) {
        string path = rolePath02 + roleId;
        // Loaded from Resources, not from a bundle; the path is the folder plus the numeric id, so
        // role 5 gives RoleSpine02/5.
        RectTransform source = Resources.Load<RectTransform>(path);
        if (source == null) {
            Debug.LogError("角色不存在:" + path);
            return null;
        }
        RectTransform newT = Instantiate(source) as RectTransform;
        newT.name = source.name;
        return newT;
    }
    /// <summary>
    /// 根据品质加载品质托底框 
    /// </summary>
    /// <param name="quality"></param>
    /// <returns></returns>
    public Sprite GetQualityImage(int quality) {
        // Qualities 1 to 3 each pick their own sprite in the global atlas, and any other value,
        // including 0 or a negative, falls through to the default sprite.
        switch (quality) {
            case 1:
                return instance.GetSprite(AtlasType.global, (280).ToString());
            case 2:
                return instance.GetSprite(AtlasType.global, (281).ToString());
            case 3:
                return instance.GetSprite(AtlasType.global, (282).ToString());
            default:
                return instance.GetSprite(AtlasType.global, (283).ToString());
        }
    }
    /// <summary>
    /// 加载最新品质托底框
    /// </summary>
    /// <param name="quality"></param>
    /// <returns></returns>
    public Sprite GetNewQualityImage(int quality) {
        // Same mapping as GetQualityImage but in the SkillQualityUI atlas, where the sprite name
        // is the quality itself; values outside 1 to 3 load "4".
        switch (quality) {
            case 1:
                return instance.GetSprite(AtlasType.SkillQualityUI, "1");
            case 2:
                return instance.GetSprite(AtlasType.SkillQualityUI, "2");
            case 3:
                return instance.GetSprite(AtlasType.SkillQualityUI, "3");
            default:
                return instance.GetSprite(AtlasType.SkillQualityUI, "4");
        }
    }
    /// <summary>
    /// 加载品质点底框
    /// </summary>
    /// <param name="quality"></param>
    /// <returns></returns>
    public Sprite GetQualityChips(int quality) {
        // Same 1, 2, 3 or other mapping as GetQualityImage, onto a different run of global
        // sprites.
        switch (quality) {
            case 1:
                return instance.GetSprite(AtlasType.global, (284).ToString());
            case 2:
                return instance.GetSprite(AtlasType.global, (285).ToString());
            case 3:
                return instance.GetSprite(AtlasType.global, (286).ToString());
            default:
                return instance.GetSprite(AtlasType.global, (287).ToString());
        }
    }
    /// <summary>
    /// 根据ID加载合成碎片框背景
    /// </summary>
    /// <param name="quality"></param>
    /// <returns></returns>
    public Sprite GetMargeChips(int quality) {
        // Same 1, 2, 3 or other mapping, onto another run of global sprites; the parameter is
        // matched as a quality.
        switch (quality) {
            case 1:
                return instance.GetSprite(AtlasType.global, (290).ToString());
            case 2:
                return instance.GetSprite(AtlasType.global, (291).ToString());
            case 3:
                return instance.GetSprite(AtlasType.global, (292).ToString());
            default:
                return instance.GetSprite(AtlasType.global, (293).ToString());
        }
    }
    /// <summary>
    /// 创建UI粒子 资源包加载
    /// </summary>
    /// <param name="name"></param>
    /// <param name="parent"></param>
    /// <param name="position"></param>
    /// <param name="order"></param>
    /// <param name="autoDestory"></param> 是否自动销毁
    /// <param name="layerName"></param>
    /// <returns></returns>
    public UIParticalEffect CreateEffect(string name, Transform parent, Vector3 position, int order = 0 , bool autoDestory = true, string layerName = "Default")
    {
        // UI effects come from the UI folder of the Effects bundle.
        GameObject prefab = CzfSingleton<ZAssetBundle>.current.GetAsset<GameObject>(effectAssertName, effectFolderName, name);
        if (prefab == null)
        {
            Debug.LogError("Prefab not found at path " + StringTool.CzfFormat("{0}/{1}/{2}", effectAssertName, effectFolderName, name));
            return null;
        }
        // An empty wrapper object carries the UIParticalEffect and the prefab copy becomes its
        // child, so order, auto-destroy and layer settings act on the wrapper.
        GameObject go = new GameObject();
        Transform goTransform;
        // Under a UI parent the wrapper needs a RectTransform to take part in canvas layout;
        // AddComponent<RectTransform> replaces the plain Transform, so goTransform is taken from
        // that call.
        if (parent is RectTransform)
        {
            goTransform = go.AddComponent<RectTransform>();
        }
        else
        {
            goTransform = go.GetComponent<Transform>();
        }

        UIParticalEffect particalEffect = go.AddComponent<UIParticalEffect>();
        // The copy keeps its prefab-local pose relative to the wrapper because worldPositionStays
        // is false.
        Instantiate(prefab, goTransform, false);
        // Parenting happens before the position is set, so position is applied as a world position
        // regardless of the parent's transform.
        goTransform.SetParent(parent, false);
        goTransform.position = position;
        particalEffect.AddOrder(order);
        particalEffect.autoDestory = autoDestory;
        TrasformTool.SetLayer(goTransform, LayerMask.NameToLayer(layerName));
        return particalEffect;
    }
    /// <summary>
    /// 创建战斗粒子
    /// </summary>
    /// <param name="name"></param>
    /// <param name="parent"></param>
    /// <param name="position"></param>
    /// <param name="order"></param>
    /// <param name="autoDestory"></param> 是否自动销毁
    /// <param name="layerName"></param>
    /// <returns></returns>
    public UIParticalEffect CreateFightEffect(string name, Transform parent, Vector3 position, int order = 0, bool autoDestory = true, string layerName = "Default")
    {
        // Same wrapper construction as CreateEffect, but the prefab comes from the Fight folder
        // through GetFightEffect, which throws on a missing asset, so nothing is built for a bad
        // name.
        GameObject prefab = GetFightEffect(name);
        GameObject go = new GameObject();
        Transform goTransform;
        if (parent is RectTransform)
        {
            goTransform = go.AddComponent<RectTransform>();
        }
        else
        {
            goTransform = go.GetComponent<Transform>();
        }

        UIParticalEffect particalEffect = go.AddComponent<UIParticalEffect>();
        Instantiate(prefab, goTransform, false);
        goTransform.SetParent(parent, false);
        goTransform.position = position;
        particalEffect.AddOrder(order);
        particalEffect.autoDestory = autoDestory;
        TrasformTool.SetLayer(goTransform, LayerMask.NameToLayer(layerName));
        return particalEffect;
    }
    /// <summary>
    /// 获取战斗中攻击动画所要使用的粒子
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public GameObject GetFightEffect(string name)
    {
        // Unlike the other loaders this one throws, so a missing fight effect stops the caller
        // rather than returning null.
        GameObject prefab = CzfSingleton<ZAssetBundle>.current.GetAsset<GameObject>(effectAssertName, fightEffectFolderName, name);
        if (prefab == null)
        {
            throw new System.Exception(StringTool.CzfFormat("Prefab not found at path {0}/{1}/{2}", effectAssertName, fightEffectFolderName, name));
        }

        return prefab;
    }
    /// <summary>
    /// 获取战斗中附在角色身上的粒子
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public GameObject GetTail(string name)
    {
        // Returns the loaded prefab itself, not an instance; a missing name logs and returns null.
        GameObject prefab = CzfSingleton<ZAssetBundle>.current.GetAsset<GameObject>(effectAssertName, tailFolderName, name);
        if (prefab == null)
        {
            Debug.LogError("Prefab not found at path " + StringTool.CzfFormat("{0}/{1}/{2}", effectAssertName, tailFolderName, name));
        }
        return prefab;
    }
    /// <summary>
    /// 根据字符串格式：1，80，0 加载获取的物品名称 ：（金币，80，0）
    /// </summary>
    /// <param name="enclosure"></param>
    /// <returns></returns>
    public string GetEnclosureName(string enclosure) {
        // The first field is the type. For types 1 and 2 the second field is the amount; for types
        // 4 and 5 the second field is an id and the third is the count. For example, "1,80,0"
        // gives the coin name, and "4,12,3" gives the name from skill config 12 followed by the
        // fragment suffix.
        string[] args = enclosure.Split(',');
        switch (args[0]) {
            case "1":  //金币
                return "金币";  
            case "2":   //钻石
                return "钻石";   
            case "4":   //技能碎片
                Hashtable roleConfig = GamePara.GetSkillConfig(Convert.ToInt32(args[1]));
                return HashtableTool.GetVal<string>(roleConfig, "name", null) + "碎片";     
            case "5":   //角色碎片
                // Role fragments return the template's name with no suffix, unlike skill
                // fragments.
                int roleId = Convert.ToInt32(args[1]);
                Hashtable role = GamePara.GetRoleTemplate(roleId);
                string roleName = HashtableTool.GetVal<string>(role, "name", null);
                return roleName;
            default:
                Debug.LogError("不存在的类型:" + enclosure);
                return null;
        }
    }
    /// <summary>
    /// 根据字符串格式：1，80，0 加载获取的物品数量：（80，0）
    /// </summary>
    /// <param name="enclosure"></param>
    /// <returns></returns>
    public int GetEnclosureCount(string enclosure) {
        // Reads the count from the field the type dictates: "1,80,0" and "2,80,0" give 80, while
        // "4,12,3" and "5,12,3" give 3. Other types log and return 0, and Convert.ToInt32 throws
        // on a non-numeric field.
        string[] args = enclosure.Split(',');
        switch (args[0]) {
            case "1":  //金币
                return Convert.ToInt32(args[1]);
            case "2":   //钻石
                return Convert.ToInt32(args[1]);
            case "4":   //技能碎片
                return Convert.ToInt32(args[2]);
            case "5":   //角色碎片
                return Convert.ToInt32(args[2]);
        }
        Debug.LogError("不存在的类型:" + enclosure);
        return 0;
    }
    /// <summary>
    /// 根据exel解析的不同类型ID加载不同的的图片（金币、钻石）
    /// </summary>
    /// <param name="enclosure"></param>
    /// <returns></returns>
    public Sprite GetEnclosureSprite(string enclosure) {
        // Types 1, 2 and 5 all share the ItemIcon sprite "001"; only skill fragments take their
        // icon name from the skill config.
        string[] args = enclosure.Split(',');
        switch (args[0]) {
            case "1":  //金币
                return GetSprite(AtlasType.ItemIcon, "001");
            case "2":   //钻石
                return GetSprite(AtlasType.ItemIcon, "001");
            case "4":   //技能碎片
                Hashtable roleConfig = GamePara.GetSkillConfig(Convert.ToInt32(args[1]));
                return GetSprite(AtlasType.ItemIcon, HashtableTool.GetVal<string>(roleConfig, "icon", null));
            case "5":   //角色碎片
                return GetSprite(AtlasType.ItemIcon, "001");
        }
        Debug.LogError("不存在的类型:" + enclosure);
        return null;
    }
    /// <summary>
    /// 加载瞄准轨迹
    /// </summary>
    /// <param name="skillId"></param>
    /// <returns></returns>
    public GameObject GetAimEffect(int skillId) {
        // Reads the skill template's aimeffect field and loads ZhunXinEffect/<value> from
        // Resources; when the field is empty the method returns null without loading.
        string aim = HashtableTool.GetVal<string>(GamePara.skillTemplate[skillId], "aimeffect", null);
        if (string.IsNullOrEmpty(aim)) {
            return null;
        }
        string path = aimEffect + aim;
        UnityEngine.Object source = Resources.Load(path);
        if (source == null)
            return null;
        UnityEngine.Object newAim = Instantiate(source);
        newAim.name = source.name;
        // The clone is cast with as, so a Resources asset that is not a GameObject gives null
        // here.
        return newAim as GameObject;
    }
    /// <summary>
    /// 加载战斗角色台子
    /// </summary>
    /// <param name="roleId"></param>
    /// <returns></returns>
    public GameObject GetTaiZi(int roleId) {
        // Platforms load from Resources under Taizi/ followed by the role id, so role 7 gives
        // Taizi/7, and come back as a renamed copy.
        string path = taizi + roleId;
        GameObject source = Resources.Load<GameObject>(path);
        if (source == null) {
            Debug.LogError("台子不存在:" + path);
            return null;
        }
        GameObject newT = Instantiate(source) as GameObject;
        newT.name = source.name;
        return newT;
    }
    /// <summary>
    /// 根据HashTable文件加载段位文件中ICON对应 封装了GetSprite
    /// </summary>
    /// <param name="ht"></param>
    /// <returns></returns>
    public Sprite GetRankIcon(Hashtable ht) {
        // The sprite name is "01" followed by the rank id with no padding: id 3 gives "013" and id
        // 12 gives "0112", while a table without an id uses 0 and asks for "010".
        int id = HashtableTool.GetVal<int>(ht, "id", 0);
        return GetSprite(AtlasType.rankicon, "01" + id);
    }
    /// <summary>
    /// 根据int文件加载段位文件中ICON对应 封装了GetRankIcon
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public Sprite GetRankIcon(int point) {
        // Finds the rank row for a point value through GamePara and reuses the Hashtable overload,
        // so both overloads resolve the same sprite.
        Hashtable ht = GamePara.GetDuanWeiConfig(point);
        return GetRankIcon(ht);
    }
    /// <summary>
    /// 加载段位名称
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public string GetRankName(int point)
    {
        Hashtable ht = GamePara.GetDuanWeiConfig(point);
        return HashtableTool.GetVal<string>(ht, "name",null);
    }
    /// <summary>
    /// 加载段位进阶
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public Transform GetRankImage(int point) {
        Hashtable ht = GamePara.GetDuanWeiConfig(point);
        // Uses the same rank id as GetRankIcon to pick the Resources prefab; for example, id 4
        // loads RankAnimation/RankImage4.
        int id = HashtableTool.GetVal<int>(ht, "id", 0);
        string path = "RankAnimation/RankImage" + id;
        Transform source = Resources.Load<Transform>(path);
        if (source == null) {
            Debug.LogError("资源不存在:" + path);
            return null;
        }
        Transform newT = Instantiate(source) as Transform;
        newT.name = source.name;
        return newT;
    }

    /// <summary>
    /// GetSprite turns member names into atlas folder names with ToString, so renaming a member
    /// changes the bundle path it loads from.
    /// </summary>
    public enum AtlasType {
        none,
        global,
        game,
        skill,
        cost,
        Newhead,
        LevelNum,
        NewGlobal,
        FightStart,
        SkillQualityUI,
        NewHead02,
        HeroList,
        NewHead04,
        PlayerHead,
        Time,
        NewMargeSkill,
        rankicon,
        ItemIcon,
        Settlement,
    }
    /// <summary>
    /// 加载新字体
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public Font GetFont(string name) {
        // Loaded from Resources under NewFont/; a missing font comes back as null with no log,
        // unlike the sprite and prefab loaders.
        string path = font + name;
        return Resources.Load<Font>(path);
    }

    public void AddSkillId(int skillId) {
        // The list changes before the event fires, so handlers see the new contents; when the
        // event is null the notification is skipped.
        skillIdList.Add(skillId);
        if (OnSkillIdListChange != null) {
            OnSkillIdListChange();
        }
    }

    public void RemoveSkillId(int skillId) {
        // List.Remove drops only the first matching id and does nothing if the id is absent, yet
        // the event fires in both cases.
        skillIdList.Remove(skillId);
        if(OnSkillIdListChange != null) {
            OnSkillIdListChange();
        }
    }
}
