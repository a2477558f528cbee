/*
 * While the servant runs, its owner carries one extra true entry in status.cantAim: MyStart adds
 * it and MyDestroy removes one, each only when the servant has an owner.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnableAim : MonoBehaviour
{
    private SkillServant servant;

    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart += MyStart;
        servant.OnMyDestroy += MyDestroy;
    }

    void MyStart(SkillCreated sc)
    {
        if (servant.owner != null)
        {
            servant.owner.status.cantAim.Add(true);
        }
    }

    void MyDestroy(SkillCreated sv, RoleController fromRole)
    {
        if (servant.owner != null)
        {
            servant.owner.status.cantAim.Remove(true);
        }
    }
}
