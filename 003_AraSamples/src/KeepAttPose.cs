/*
 * Holds the owning role's attack pose for the servant's lifetime: the pose is locked on start and
 * unlocked on destroy, and each step is skipped if there is no owner at that moment.
 */
using UnityEngine;

public class KeepAttPose : MonoBehaviour
{
    SkillServant servant;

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
            servant.owner.roleBase.UnLockAtt();
        }
    }

    void MyStart(SkillCreated sc)
    {
        if (servant.owner != null)
        {
            servant.owner.roleBase.LockAtt();
        }
    }
}
