/*
 * On start, moves obj under the parent of the owner's arrow point and resets its local position
 * and rotation. A negative X scale is made positive, so obj is not mirrored relative to that
 * parent.
 */
using UnityEngine;

public class ObjToBodyArrowOnMyStart : MonoBehaviour
{
    public Transform obj;
    public SkillServant servant;
    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart += MyStart;
    }

    void MyStart(SkillCreated sc)
    {
        // There is no owner check here, so the servant must have an owner when it starts.
        RoleController role = servant.owner;
        obj.SetParent(role.arrowPos.parent);
        obj.localPosition = Vector3.zero;
        obj.localRotation = Quaternion.identity;
        if (obj.localScale.x < 0)
        {
            obj.localScale = VectorTool.SetX(obj.localScale, -obj.localScale.x);
        }
    }
}
