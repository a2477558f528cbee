/*
 * Ties the owner's big-skill pose to the servant's lifetime: starting the servant calls
 * PlayBigSkillPos on the owner's roleBase, and destroying it calls StopBigSkillPos. Both calls are
 * skipped when there is no owner.
 */
using UnityEngine;

using DG.Tweening;

/// <summary>
/// 显示必杀技的动作
/// </summary>
public class ShowBigSkillPose : MonoBehaviour
{
    public SkillServant servant;
    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart += MyStart;
        servant.OnMyDestroy += MyDestroy;
    }

    void MyDestroy(SkillCreated sv, RoleController fromRole)
    {
        if (servant.owner != null)
        {
            servant.owner.roleBase.StopBigSkillPos();
        }
    }

    void MyStart(SkillCreated sc)
    {
        if (servant.owner != null)
        {
            servant.owner.roleBase.PlayBigSkillPos();
        }
    }
}
