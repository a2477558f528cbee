/*
 * Keeps a pool of arrows keyed by config id. LoadTask creates one template model per id, one per
 * frame, and reports progress. When the pool needs a new arrow, Pool_Create clones a template and
 * subscribes the clone's OnMyDestroy, so destroying it returns it to the pool. GetArrow takes an
 * arrow from the pool, loads its config and parents it under the fight controller. Clear drops the
 * pool and templates, so Load must run again before GetArrow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;
using UnityEngine.UI;

/// <summary>
/// 箭矢管理器
/// </summary>
public class SkillArrowManager : MonoBehaviour
{
    public static SkillArrowManager current;

    /// <summary>
    /// 当前箭矢字典
    /// </summary>
    Dictionary<string, SkillArrow> dict;

    /// <summary>
    /// 箭矢管理池定义
    /// </summary>
    public CzfPool<SkillArrow> pool;
    private void Awake()
    {
        current = this;
        pool = new CzfPool<SkillArrow>(Pool_Create, Pool_Init, Pool_Retrieve);
    }

    /// <summary>
    /// 创建箭矢方式的定义
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    SkillArrow Pool_Create(string id)
    {
        SkillArrow sa;
        // Unknown ids throw with a dump of the template dictionary.
        if (dict.TryGetValue(id, out sa))
        {
            SkillArrow arrow = Instantiate<SkillArrow>(sa);
            // The clone's name is set to the id because Pool_MyDestroy uses the name as the pool
            // key when returning it.
            arrow.name = id;
            arrow.OnMyDestroy += Pool_MyDestroy;
            return arrow;
        }
        throw new Exception("不存在的id:" + id + "\n" + dict.ToJson());
    }
    void Pool_MyDestroy(SkillCreated sc, RoleController fromRole)
    {
        SkillArrow sa = (SkillArrow)sc; 
        pool.MyDestory(sa, sa.name);
    }
    void Pool_Init(string id, SkillArrow arrow)
    {
        arrow.gameObject.SetActive(true);
    }
    void Pool_Retrieve(string id, SkillArrow arrow)
    {
        // Returned arrows are deactivated and parked under the FightPool object until the next
        // Get.
        arrow.gameObject.SetActive(false);
        arrow.transform.SetParent(CzfSingleton<FightPool>.current.transform);
    }
    /// <summary>
    /// 获取箭失实体
    /// </summary>
    /// <param name="id">箭矢id</param>
    /// <param name="charge">应该和箭矢类型有关系</param>
    /// <param name="skillId">技能id</param>
    /// <param name="role">箭矢的角色</param>
    /// <returns></returns>
    public SkillArrow GetArrow(string id, float charge, int skillId, RoleController role)
    {
        SkillArrow arrow = pool.Get(id);
        // Config is loaded from GamePara.skillArrow on every Get, so a reused arrow gets fresh
        // values.
        arrow.LoadConfig(GamePara.skillArrow[id], charge, role, skillId);
        arrow.transform.SetParent(FightController.current.transform);
        return arrow;
    }
    /// 清零箭矢库存
    public void Clear()
    {
        pool.Clear();
        transform.ClearChildren();
        dict = null;
    }

    public MyLoadAsync Load(MyAssetInfoGroup myGroup)
    {
        MyLoadAsync myAsync = new MyLoadAsync();
        StartCoroutine(LoadTask(myAsync,myGroup));
        return myAsync;
    }
    IEnumerator LoadTask(MyLoadAsync myAsync, MyAssetInfoGroup myGroup)
    {
        transform.ClearChildren();
        dict = new Dictionary<string, SkillArrow>();
        // With no ids the loop is skipped and progress jumps straight to 1.
        int maxCount = myGroup.arrows.Count;
        float nowCount = 0;
        foreach (string arrowId in myGroup.arrows)
        {
            Hashtable config;
            if (GamePara.skillArrow.TryGetValue(arrowId, out config))
            {
                string id = config.GetVal<string>("id");
                GameObject arrow = ModelManager.current.GetModel(config.GetVal<string>("boxid"), config.GetVal<float>("scalingfactory"));
                arrow.name = id;
                arrow.transform.SetParent(this.transform);
                SkillArrow sa = arrow.GetComponent<SkillArrow>();
                dict[id] = sa;
                //这样会被相应
                arrow.SetActive(true);
                // The template is switched on and off once so its activation callbacks run, then
                // stays inactive as a source for clones.
                arrow.SetActive(false);
            }
            else
            {
                Debug.LogError("找不到箭矢:" + arrowId);
            }
            nowCount++;
            // Every id counts toward progress, found or not; with 4 ids each step adds 0.25.
            myAsync.progress = nowCount / maxCount;
            yield return null;
        }
        myAsync.progress = 1;
        myAsync.isDone = true;
    }
}
