/*
 * Creates one Skill component per listed skill id, each on its own child GameObject, and looks
 * them up by id. Load runs over several frames and reports progress through MyLoadAsync. GetSkill
 * finds only ids that existed in GamePara.skillTemplate when the last load ran.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillManager : CzfMonoBehaviour
{
    public static SkillManager current;

    private Dictionary<int, Skill> _skills = new Dictionary<int, Skill>();

    private void Awake()
    {
        current = this;
    }

    public Skill GetSkill(int id)
    {
        // Unknown ids are logged and return null.
        if(!_skills.ContainsKey(id))
        {
            Debug.LogError("不存在的技能,id:" + id);
            return null;
        }
        return _skills[id];
    }

    public MyLoadAsync Load(MyAssetInfoGroup myGroup)
    {
        var myAsync = new MyLoadAsync();
        StartCoroutine(LoadTask(myAsync, myGroup));
        return myAsync;
    }

    System.Collections.IEnumerator LoadTask(MyLoadAsync myAsync, MyAssetInfoGroup myGroup)
    {
        //1先清空
        TrasformTool.ClearChildren(transform);
        _skills = new Dictionary<int, Skill>();
        int maxCount = myGroup.skills.Count;
        float nowCount = 0;
        foreach (var sId in myGroup.skills)
        {
            int skillId = Convert.ToInt32(sId);
            // Ids missing from the template are logged and skipped, but they still advance
            // progress.
            if (GamePara.skillTemplate.TryGetValue(skillId, out Hashtable config))
            {
                GameObject skillGo = new GameObject(skillId.ToString());
                skillGo.transform.SetParent(transform);
                Skill skill = skillGo.AddComponent<Skill>();
                skill.skillId = skillId;
                _skills[skillId] = skill;
            }
            else
            {
                Debug.LogError("找不到技能:"+sId);
            }
            nowCount++;
            myAsync.progress = nowCount / maxCount;
            yield return null;
        }
        myAsync.progress = 1;
        myAsync.isDone = true;
    }
    public void Clear()
    {
        TrasformTool.ClearChildren(transform);
        // After Clear the dictionary is null, so GetSkill needs a new Load first.
        _skills = null;
    }
}
