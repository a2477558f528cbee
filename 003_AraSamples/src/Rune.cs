/*
 * Makes one skill temporarily stand in for another. On start, it maps the configured model id to
 * this rune's skillId in the owner's replaceSkill table; on destroy, it removes that entry. While
 * active, it reports the remaining duration through FightController.OnRoleMargeCd every six fixed
 * ticks. A final report with zero duration and zero maximum is sent on destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Rune : MonoBehaviour
{
    public int skillId;
    RoleController role;
    SkillServant servant;
    string icon;
    int userId;

    int modelId;

    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart += MyStart;
        servant.OnMyDestroy += MyDestory;
    }

    void MyStart(SkillCreated sc)
    {
        userId = servant.owner.id;
        var tempInfo = GamePara.GetSkillConfig(skillId);
        // Missing config keys fall back to a null icon and model id 0.
        icon = HashtableTool.GetVal<string>(tempInfo, "icon", null);
        modelId = HashtableTool.GetVal<int>(tempInfo, "modelid", 0);
        role = sc.owner;
        if (role == null)
        {
            throw new System.Exception("符文没有主人!");
        }
        // Assigning by index replaces any earlier mapping for the same model id.
        role.status.replaceSkill[modelId] = skillId;
        MonoBehaviourTool.StartCzfTask(this, RoleMargeCd());
    }

    void MyDestory(SkillCreated sc, RoleController fromRole)
    {
        if (FightController.OnRoleMargeCd != null)
        {
            FightController.OnRoleMargeCd(userId, icon, 0, 0);
        }
        role.status.replaceSkill.Remove(modelId);
    }

    IEnumerator RoleMargeCd()
    {
        while (true)
        {
            // Six ticks between reports; at 0.05 s per tick that is one report every 0.3 s.
            yield return CzfFixedUpdateManager.wait;
            yield return CzfFixedUpdateManager.wait;
            yield return CzfFixedUpdateManager.wait;
            yield return CzfFixedUpdateManager.wait;
            yield return CzfFixedUpdateManager.wait;
            yield return CzfFixedUpdateManager.wait;
            if (FightController.OnRoleMargeCd != null)
            {
                // Once the owner is dead the loop keeps running but reports zero duration.
                if (servant != null && !servant.owner.death)
                {
                    FightController.OnRoleMargeCd(userId, icon, servant.duration, servant.maxDuration);
                }
                else
                {
                    FightController.OnRoleMargeCd(userId, icon, 0, 0);
                }
            }
        }
    }
}
