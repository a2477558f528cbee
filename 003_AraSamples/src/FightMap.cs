/*
 * Builds both sides of the battlefield from FightController.data. It reads the map names and each
 * side's role level, loads a LoadMap under the left and right roots, and mirrors the right map on
 * X. Each stage cell that has a servant id and a BoxCollider2D becomes a team servant with
 * level-scaled hp, and is reparented so the servant sits under the stage and the cell under the
 * servant. Once both sides are built, it sets blnLoaded, fires OnLoadComplate and pushes the two
 * roots apart. GetPosByIndex and GetServantPos search the leftPos and rightPos lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using PrideNor;
using WelviTor;
using DG.Tweening;
using LitJson;
using UnityEngine.UI;
public class FightMap : MonoBehaviour
{
    /// <summary>
    /// Assigned in MyStart before the maps are built.
    /// </summary>
    public static FightMap current;
    /// <summary>
    /// Fired once at the end of MyStart, after blnLoaded is true; it is never fired if either side
    /// throws while loading.
    /// </summary>
    public CzfEvent OnLoadComplate;
    /// <summary>
    /// Root for the left LoadMap; after loading, MyStart moves it to x = -MapPos0.
    /// </summary>
    public Transform left;
    public Transform right;

    /// <summary>
    /// The stage built from loadL.downCell, also set as the left team's stageBase.
    /// </summary>
    [NonSerialized]
    public Stage leftDown;
    [NonSerialized]
    public Stage rightDown;

    [NonSerialized]
    public LoadMap loadL;
    [NonSerialized]
    public LoadMap loadR;
    /// <summary>
    /// Left stages whose canStand flag is set, in the order they were built.
    /// </summary>
    [NonSerialized]
    public List<Stage> leftUps = new List<Stage>();
    [NonSerialized]
    public List<Stage> rightUps = new List<Stage>();
    /// <summary>
    /// Candidates that GetServantPos searches when its left argument is true.
    /// </summary>
    [NonSerialized]
    public List<ServantPos> leftPos = new List<ServantPos>();
    [NonSerialized]
    public List<ServantPos> rightPos = new List<ServantPos>();
    [NonSerialized]
    public Transform leftRolePos;
    [NonSerialized]
    public Transform rightRolePos;
    [NonSerialized]
    public bool blnLoaded = false;
    /// <summary>
    /// Per-side counters for servant name suffixes: left servants get "SL0", "SL1" and so on, right
    /// servants "SR0" and so on.
    /// </summary>
    private int indexL;
    private int indexR;

    /// <summary>
    /// Squared search radius (100 units) for GetServantPos; comparing squared distances avoids a
    /// square root.
    /// </summary>
    private const float maxSqrLength = 100 * 100;
    public void MyStart()
    {
        //加载地图
        string leftMap = HashtableTool.GetVal<string>(FightController.data, "mapL"); ;
        string rightMap = HashtableTool.GetVal<string>(FightController.data, "mapR"); ;
        // The first two idList entries key the left and right formations; with exactly four
        // entries, the third adds to the left level and the fourth to the right.
        List<int> list = HashtableTool.ToList<int>(FightController.data["idList"]);
        Hashtable formations = HashtableTool.GetVal<Hashtable>(FightController.data, "formations");
        Hashtable FmLV = HashtableTool.GetVal<Hashtable>(formations, list[0]);
        Hashtable FmZir = HashtableTool.GetVal<Hashtable>(formations, list[1]);
        int lvL = HashtableTool.GetVal<int>(FmLV, "rolelv");
        int lvR = HashtableTool.GetVal<int>(FmZir, "rolelv");

        // The level becomes an integer average, e.g. rolelv 5 and 8 give (5 + 8) / 2 = 6.
        if (list.Count == 4)
        {
            FmLV = HashtableTool.GetVal<Hashtable>(formations, list[2]);
            FmZir = HashtableTool.GetVal<Hashtable>(formations, list[3]);
            lvL += HashtableTool.GetVal<int>(FmLV, "rolelv");
            lvR += HashtableTool.GetVal<int>(FmZir, "rolelv");
            lvL /= 2;
            lvR /= 2;
        }

        current = this;
        // LoadMap.MyStart must run before the loops below, because it fills stages and
        // roleCreatePos and throws if the spawn point is missing.
        loadL = CzfSingleton<FResTool>.current.GetMap(leftMap);
        loadL.transform.SetParent(left, false);
        loadL.transform.localPosition = Vector3.zero;
        loadL.MyStart();
        loadR = CzfSingleton<FResTool>.current.GetMap(rightMap);
        loadR.transform.SetParent(right, false);
        loadR.transform.localPosition = Vector3.zero;
        loadR.MyStart();

        // The Lv counters count cells with a servant id and the Count counters count those that
        // also have a BoxCollider2D; together with the hp totals they only feed the final log
        // line.
        int leftLv = 0;
        int rightLv = 0;
        int leftCount = 0;
        int rightCount = 0;
        float leftHp = 0;
        float rightHp = 0;
        //加载左边的地图, hp 
        indexL = 0;
        string leftIndex = "SL";
        leftRolePos = loadL.roleCreatePos.transform;
        foreach (LoadStage stage in loadL.stages)
        {
            Vector3 stagePos = stage.transform.localPosition;
            // Stages are normally pushed back by 50 on z; with revertImage, z is negated and
            // offset by -50 and z scale is flipped, e.g. z 10 becomes 60 normally or -60 reverted.
            if (FightController.current.revertImage)
            {
                stage.transform.localScale = stage.transform.localScale.SetZ(-1);
                stage.transform.localPosition = stagePos.SetZ(-stagePos.z - 50f);
            }
            else
            {
                stage.transform.localPosition = stagePos.SetZ(stagePos.z + 50f);
            }
            //不是2v2战斗的时候关闭不要的花盆包括血量
            if (HashtableTool.GetVal<string>(FightController.data, "type") != "2v2" && stage.fightType == 1)
            {
                stage.gameObject.SetActive(false);
                continue;
            }
            foreach (LoadStageCell cell in stage.stageCells)
            {
                // A counted cell without a BoxCollider2D still spawns nothing.
                if (cell.servantId.IsNullOrEmpty())
                    continue;
                leftLv++;
                BoxCollider2D box = cell.GetComponent<BoxCollider2D>();
                if (box != null)
                {
                    leftCount++;
                    // Post-increment, so the first left servant gets suffix 0.
                    int i = indexL++;
                    SkillServant s = SkillServantManager.current.GetServantTeam(cell.servantId, cell.transform.position, FightController.current.teamL, 0, 0, leftIndex + i);
                    if (s == null)
                    {
                        // Throwing here aborts the whole load: blnLoaded stays false and
                        // OnLoadComplate is not raised.
                        throw new Exception("台子错误:" + cell.transform.GetPath());
                    }
                    float hp = HashtableTool.GetVal<float>(s.info, "hp", 0);
                    // Hp grows by maphpadd per level above 1, e.g. base 1000, maphpadd 1.1, level
                    // 3 gives 1000 × 1.21 = 1210; outside 2v2 it is then quartered to 302.5.
                    hp *= Mathf.Pow(HashtableTool.GetVal<float>(GamePara.gameConfig, "maphpadd", 0), lvL - 1);
                    if (HashtableTool.GetVal<string>(FightController.data, "type") != "2v2")
                    {
                        hp = hp / 4;
                    }
                    // Written back so the servant's info, its slider and the side's total agree.
                    s.info["hp"] = hp;
                    HpSlider slider = s.GetComponentInChildren<HpSlider>(true);
                    slider.value = slider.maxValue = hp;
                    leftHp += hp;
                    Stage stag = s.GetComponent<Stage>();

                    // Effects and sounds come from the map, so all stages on one side share them.
                    stag.hitEffect = loadL.hitEffect;
                    stag.destroyEffect = loadL.destroyEffect;
                    stag.hitSound = loadL.hitSound;
                    stag.destroySound = loadL.destroySound;

                    //换父物体
                    stag.transform.SetParent(stage.transform);
                    // The servant takes the cell's local position under the LoadStage, and the
                    // cell becomes the servant's child so its sprite moves with it.
                    stag.transform.localPosition = cell.transform.localPosition;
                    stag.transform.localRotation = Quaternion.identity;
                    cell.transform.SetParent(stag.transform);
                    // The stage collider keeps the box offset but takes 80% of its world bounds
                    // size; the box is then destroyed so only the stage collider remains.
                    stag.myCollider.offset = box.offset;
                    stag.myCollider.size = box.bounds.size * 0.8f;
                    GameObject.Destroy(box);
                    if (stag.canStand)
                    {
                        leftUps.Add(stag);
                    }
                    if (s.harmAble != null)
                    {
                        s.transform.SetLayer("LeftFloor");
                    }

                    // The down cell's slider shows 9999999, but s.info["hp"] and leftHp keep the
                    // scaled value.
                    if (cell == loadL.downCell)
                    {
                        FightController.current.teamL.stageBase = leftDown = stag;
                        slider.value = slider.maxValue = 9999999;
                    }
                    // Each cell in downCells adds its stage to stageBases; downCell can be added
                    // both here and as stageBase.
                    if (loadL.downCells.Constains(cell))
                    {
                        FightController.current.teamL.stageBases.Add(stag);
                    }
                }
            }
        }

        //加载右边的地图, 位置，hp 
        indexR = 0;
        // The same variable is reused as the prefix for right-side names.
        leftIndex = "SR";
        rightRolePos = loadR.roleCreatePos.transform;
        // The right spawn point is turned 180° about Y and mirrored in x.
        rightRolePos.localRotation = Quaternion.Euler(0, 180, 0);
        Vector3 pos = rightRolePos.localPosition;
        rightRolePos.localPosition = pos.SetX(-pos.x);
        foreach (LoadStage stage in loadR.stages)
        {
            //不是2v2战斗的时候关闭不要的花盆包括血量
            if (HashtableTool.GetVal<string>(FightController.data, "type") != "2v2" && stage.fightType == 1)
            {
                stage.gameObject.SetActive(false);
                continue;
            }
            // Mirrors the stage: x scale -1 and x position negated, e.g. x 3 becomes -3, before
            // the same z offset as the left.
            stage.transform.localScale = new Vector3(-1, 1, 1);
            Vector3 pos2 = stage.transform.localPosition;
            stage.transform.localPosition = pos2.SetX(-pos2.x);
            Vector3 pos3 = stage.transform.localPosition;
            if (FightController.current.revertImage)
            {
                stage.transform.localScale = stage.transform.localScale.SetZ(-1);
                stage.transform.localPosition = pos3.SetZ(-pos3.z - 50f);
            }
            else
            {
                stage.transform.localPosition = pos3.SetZ(pos3.z + 50f);
            }

            foreach (LoadStageCell cell in stage.stageCells)
            {
                if (cell.servantId.IsNullOrEmpty())
                    continue;
                rightLv++;
                BoxCollider2D box = cell.GetComponent<BoxCollider2D>();
                if (box != null)
                {
                    rightCount++;
                    int i = indexR++;
                    // Same steps as the left side, using teamR, lvR and RightFloor.
                    SkillServant s = SkillServantManager.current.GetServantTeam(cell.servantId, cell.transform.position, FightController.current.teamR, 0, 0, leftIndex + i);
                    if (s == null)
                    {
                        throw new Exception("台子错误:" + cell.transform.GetPath());
                    }
                    float hp = HashtableTool.GetVal<float>(s.info, "hp", 0);
                    hp *= Mathf.Pow(HashtableTool.GetVal<float>(GamePara.gameConfig, "maphpadd", 0), lvR - 1);
                    if (HashtableTool.GetVal<string>(FightController.data, "type") != "2v2")
                    {
                        hp = hp / 4;
                    }
                    s.info["hp"] = hp;
                    HpSlider slider = s.GetComponentInChildren<HpSlider>(true);
                    slider.value = slider.maxValue = hp;
                    rightHp += hp;
                    Stage stag = s.GetComponent<Stage>();
                    stag.hitEffect = loadR.hitEffect;
                    stag.destroyEffect = loadR.destroyEffect;
                    stag.hitSound = loadR.hitSound;
                    stag.destroySound = loadR.destroySound;
                    //换父物体
                    stag.transform.SetParent(stage.transform);
                    stag.transform.localPosition = cell.transform.localPosition;
                    stag.transform.localRotation = Quaternion.identity;
                    cell.transform.SetParent(stag.transform);
                    stag.myCollider.offset = box.offset;
                    stag.myCollider.size = box.bounds.size * 0.8f;
                    GameObject.Destroy(box);
                    if (stag.canStand)
                    {
                        rightUps.Add(stag);
                    } if (s.harmAble != null)
                    {
                        s.transform.SetLayer("RightFloor");
                    }
                    if (cell == loadR.downCell)
                    {
                        FightController.current.teamR.stageBase = rightDown = stag;
                        slider.value = slider.maxValue = 9999999;
                    }
                    if (loadR.downCells.Constains(cell))
                    {
                        FightController.current.teamR.stageBases.Add(stag);
                    }
                }
            }
        }

        // Reached only if neither side threw.
        blnLoaded = true;

        if (OnLoadComplate != null)
        {
            OnLoadComplate();
        }

        // Only X changes: with the default of 50, the left root sits at x -50 and the right root
        // at x 50.
        float moveDis = HashtableTool.GetVal<float>(GamePara.gameConfig, "MapPos0", 50);
        left.localPosition = left.localPosition.SetX(-moveDis);
        right.localPosition = right.localPosition.SetX(moveDis);
        Debug.Log(StringTool.CzfFormat("左边{0}个物体,{1}个碰撞盒,右边{2}个物体,{3}个碰撞盒,左边总血量{4}, 右边总血量{5}", leftLv, leftCount, rightLv, rightCount, leftHp, rightHp));
    }
    /// <summary>
    /// 通过服务器设置的位置找到实例位置的位置
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public ServantPos GetPosByIndex(int index)
    {
        foreach (ServantPos pos in rightPos)
        {
            if (pos.index == index)
                return pos;
        }
        foreach (ServantPos pos in leftPos)
        {
            if (pos.index == index)
                return pos;
        }
        Debug.Log("不存在的位置:" + index);
        return null;
    }
    /// <summary>
    /// 找到最近的服务器对象放置的位置
    /// </summary>
    /// <param name="left"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    public ServantPos GetServantPos(bool left, Vector3 pos)
    {
        ServantPos pos2 = null;
        List<ServantPos> list = rightPos;
        if (left) list = leftPos;
        float dis = maxSqrLength;
        foreach (ServantPos p in list)
        {
            if (p.CanUse())
            {
                // p.pos is a Vector2, so its z is 0 here, and a non-zero z in pos adds to every
                // distance.
                Vector3 pos3 = p.pos;
                float dis2 = (pos3 - pos).sqrMagnitude;
                if (dis2 <= dis)
                {
                    dis = dis2;
                    pos2 = p;
                }
            }
        }
        return pos2;
    }
}
