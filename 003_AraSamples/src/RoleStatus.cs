/*
 * Holds a role's stackable status effects. Each flag is a list that counts as on while it has any
 * entry, whatever the entry's value. Each rate is a list whose entries are multiplied together
 * starting from 1, so an empty list means no change. Dictionaries hold skill-to-skill replacements
 * and accumulated skill cost changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoleStatus : CzfMonoBehaviour {
    public Dictionary<int, float> skillCds = new Dictionary<int, float>();
    //RoleStatus.skillCds中的所有数值都乘以skillCdsRate
    public List<float> skillCdsRate = new List<float>();
    //无法返场
    public List<bool> cantBack = new List<bool>();
    //技能信息
    public List<string> skillInfo = new List<string>();
    //伤害倍率
    public List<float> harmRate = new List<float>();
    //冰冻
    public List<bool> frozen = new List<bool>();
    //跳跃倍率
    public List<float> jumpRate = new List<float>();
    //移动倍率
    public List<float> moveRate = new List<float>();
    //无法使用技能
    public List<bool> cantSkill = new List<bool>();
    //无法使用技能2
    public List<bool> cantSkill2 = new List<bool>();
    //无法攻击
    public List<bool> cantAttack = new List<bool>();
    //无法瞄准
    public List<bool> cantAim = new List<bool>();
    //技能与技能替换
    public Dictionary<int, int> replaceSkill = new Dictionary<int, int>();
    //免疫副作用
    public List<bool> noDebuff = new List<bool>();
    //定身
    public List<bool> isHold = new List<bool>();
    //无法控制
    public List<bool> cantControl = new List<bool>();
    //技能消耗变化
    Dictionary<int, float> skillCostChange = new Dictionary<int, float>();
    //停止魔力恢复
    public List<bool> isStopEnergy = new List<bool>();
    //沉默
    public List<int> seal = new List<int>();
    //致盲
    public List<bool> blind = new List<bool>();



    /// <summary>
    /// Empties every collection except skillCostChange, whose accumulated values survive a Clear.
    /// </summary>
    public void Clear()
    {
        frozen.Clear();
        moveRate.Clear();
        cantSkill.Clear();
        cantSkill2.Clear();
        cantAttack.Clear();
        replaceSkill.Clear();
        noDebuff.Clear();
        isHold.Clear();
        cantControl.Clear();
        harmRate.Clear();
        skillInfo.Clear();
        cantBack.Clear();
        skillCds.Clear();
        skillCdsRate.Clear();
        jumpRate.Clear();
        cantAim.Clear();
        isStopEnergy.Clear();
        seal.Clear();
        blind.Clear();
    }

    [ContextMenu("DebugSkillCds")]
    void DebugSkillCds()
    {
        Debug.Log(skillCds.ToJson(0));
    }

    /// <summary>
    /// Product of all entries: [0.8, 0.5] gives 0.4, and an empty list gives 1.
    /// </summary>
    public float GetskillCdsRate()
    {
        float rate = 1.0f;
        if (skillCdsRate != null && skillCdsRate.Count > 0)
        {
            foreach (var item in skillCdsRate)
            {
                rate *= item;
            }
        }
        return rate;
    }

    public bool CantBack()
    {
        // Only the count matters: a false entry still blocks returning.
        if (cantBack.Count > 0) return true;
        return false;
    }

    //改变传入的哈希表
    public void ChangeSkillInfo(Hashtable old)
    {
        // Each skillInfo entry has the form "id|key,val|key,val". Every entry whose first field
        // matches old's "id" writes its pairs into old as strings, and later entries overwrite
        // earlier ones. For example, "7|cd,3" sets old["cd"] = "3" when id is "7".
        string id = HashtableTool.GetVal<string>(old, "id");
        for (int i = 0; i < skillInfo.Count; i++)
        {
            string strs = skillInfo[i];
            string[] info = strs.Split('|');
            if (id == info[0])
            {
                for (int j = 1; j < info.Length; j++)
                {
                    string[] keyAndVal = info[j].Split(',');
                    old[keyAndVal[0]] = keyAndVal[1];
                }
            }
        }
    }

    //伤害倍率
    public float GetHarmRate()
    {
        // Unlike the jump and move rates, the product is returned with its sign.
        float rate = 1.0f;
        if (harmRate != null && harmRate.Count > 0)
        {
            foreach (var item in harmRate)
            {
                rate *= item;
            }
        }
        return rate;
    }

    ///是否冷冻
    public bool IsFrozen()
    {
        if (frozen.Count > 0) return true;
        return false;
    }

    //跳跃率
    public float GetJumpRate()
    {
        float rate = 1.0f;
        if (jumpRate != null && jumpRate.Count > 0)
        {
            foreach (var item in jumpRate)
            {
                rate *= item;
            }
        }
        // The absolute value is returned, so a negative factor can't reverse the jump: [-0.5, 2]
        // gives |-1| = 1.
        return Mathf.Abs(rate);
    }

    //移动率
    public float GetMoveRate()
    {
        float rate = 1.0f;
        if (moveRate != null && moveRate.Count > 0)
        {
            foreach (var item in moveRate)
            {
                rate *= item;
            }
        }
        return Mathf.Abs(rate);
    }

    public bool CantSkill()
    {
        if (cantSkill.Count > 0) return true;
        return false;
    }



    public bool CantSkill2()
    {
        if ( cantSkill2.Count > 0 ) return true;
        return false;
    }

    public bool CantAttack()
    {
        if (cantAttack.Count > 0) return true;
        return false;
    }

    public bool CantAim()
    {
        if (cantAim.Count > 0) return true;
        return false;
    }

    [ContextMenu("DebugReplaceSkill")]
    void DebugReplaceSkill()
    {
        Debug.Log(replaceSkill.ToJson(0));
    }

    /// <summary>
    /// The lookup is one level deep: a replacement is not itself replaced, and an unmapped id comes
    /// back unchanged.
    /// </summary>
    public int ReplaceSkill(int skillId)
    {
        if (replaceSkill.ContainsKey(skillId))
        {
            return replaceSkill[skillId];
        }
        return skillId;
    }

    public bool IsNoDebuff()
    {
        if (noDebuff.Count > 0) return true;
        return false;
    }

    public bool IsHold()
    {
        if (isHold.Count > 0) return true;
        return false;
    }

    public bool CantControl()
    {
        if (cantControl.Count > 0) return true;
        return false;
    }

    public float GetSkillCostChange(int skillId)
    {
        // A skill with no recorded change returns 0.
        if (skillCostChange.ContainsKey(skillId))
        {
            return skillCostChange[skillId];
        }
        return 0;
    }

    public void SetSkillCostChange(int skillId, float val)
    {
        // Changes accumulate: calls with 5 and then -2 leave 3.
        if (skillCostChange.ContainsKey(skillId))
        {
            skillCostChange[skillId] += val;
        }
        else
        {
            skillCostChange[skillId] = val;
        }
    }

    public bool IsStopEnergy()
    {
        if (isStopEnergy.Count > 0) return true;
        return false;
    }

    public bool IsSeal()
    {
        // seal holds ints, but only its count is checked.
        if (seal.Count > 0) return true;
        return false;
    }

    public bool IsBlind()
    {
        if (blind.Count > 0) return true;
        return false;
    }
}
