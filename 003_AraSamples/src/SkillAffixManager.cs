/*
 * Builds and pools SkillAffix objects for a skill asset group. Load creates, one per frame, an
 * empty template GameObject with a SkillAffix for each affix id under this object and stores it in
 * dict. GetAffix takes a pooled copy, cloned from the template when none is free, loads its config
 * and reparents it. On OnMyDestroy the copy is handed back to the pool under its name, hidden and
 * parented to FightPool. Load must finish before GetAffix is called, and Clear drops both the pool
 * and the templates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 法术效果产生器
/// </summary>
public class SkillAffixManager : MonoBehaviour
{
    public static SkillAffixManager current;
    Dictionary<string, SkillAffix> dict;
    CzfPool<SkillAffix> pool;
    private void Awake()
    {
        // The last instance to awake becomes the static current.
        current = this;
        pool = new CzfPool<SkillAffix>(Pool_Create, Pool_Init, Pool_Retrieve);
    }

    /// <summary>
    /// 对象池缓存对象时，如果对象池不存在Node对象则由对象池调用创建Node对象的方法
    /// </summary>
    SkillAffix Pool_Create(string id)
    {
        // Only ids loaded by LoadTask can be created; any other id throws.
        if (!dict.ContainsKey(id))
        {
            throw new System.Exception("不存在的id:" + id);
        }
        SkillAffix node = Instantiate(dict[id]);
        // The name is the pool key used in Pool_MyDestroy, so it must stay equal to the id.
        node.name = id;
        node.OnMyDestroy += Pool_MyDestroy;
        return node;
    }
    void Pool_MyDestroy(SkillAffix affix)
    {
        pool.MyDestory(affix, affix.name);
    }
    /// <summary>
    /// 对象池被请求获取Node对象且池子中有Node对象可用时初始化Node对象的方法
    /// </summary>
    void Pool_Init(string id, SkillAffix affix)
    {
        affix.gameObject.SetActive(true);
    }

    /// <summary>
    /// 对象池请求回收Node对象时重置Node的方法
    /// </summary>
    void Pool_Retrieve(string id, SkillAffix affix)
    {
        affix.gameObject.SetActive(false);
        affix.transform.SetParent(CzfSingleton<FightPool>.current.transform);
    }

    /// <summary>
    /// 获取SkillAssetInfoGroup的Ability和Trigger源文件
    /// </summary>
    public MyLoadAsync Load(MyAssetInfoGroup myGroup)
    {
        MyLoadAsync myAsync = new MyLoadAsync();
        StartCoroutine(LoadTask(myAsync, myGroup));
        return myAsync;
    }
    IEnumerator LoadTask(MyLoadAsync myAsync, MyAssetInfoGroup myGroup)
    {
        dict = new Dictionary<string, SkillAffix>();
        TrasformTool.ClearChildren(this.transform);

        // Ids whose config is missing still count toward progress, so with four ids progress goes
        // 0.25, 0.5, 0.75, 1 even if one of them logs an error. With no ids the loop is skipped
        // and only the final assignment runs.
        int maxCount = myGroup.affixs.Count;
        float nowCount = 0;

        foreach (string affixId in myGroup.affixs)
        {
            Hashtable config;
            if (GamePara.skillAffix.TryGetValue(affixId, out config))
            {
                string id = HashtableTool.GetVal<string>(config, "id");
                GameObject newAffixObj = new GameObject(id);
                newAffixObj.transform.SetParent(this.transform);
                SkillAffix affix = newAffixObj.AddComponent<SkillAffix>();
                dict[id] = affix;
            }
            else
            {
                Debug.LogError("找不到效果:" + affixId);
            }
            nowCount++;
            myAsync.progress = nowCount / maxCount;
            yield return null;
        }
        myAsync.progress = 1;
        myAsync.isDone = true;
        yield break;
    }

    /// <summary>
    /// 清除对应的资源，因为发射器的SkillAssetInfoGroup改变而调用清除
    /// </summary>
    public void Clear()
    {
        pool.Clear();
        dict = null;
        TrasformTool.ClearChildren(this.transform);
    }

    public SkillAffix GetAffix(string id, float charge, RoleController role,int skillId, Transform parent = null)
    {
        SkillAffix affix = pool.Get(id);
        affix.LoadConfig(GamePara.skillAffix[id], charge, role,skillId);
        if (parent != null)
        {
            affix.transform.SetParent(parent, false);
        }
        return affix;
    }
}
