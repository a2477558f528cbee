/*
 * On start, moves the servant to its owner's arrowPos and aims it along the line from there to its
 * spawn point. It then loads its CzfPrefab if that is not loaded yet.
 */
using UnityEngine;
public class Servant27 : MonoBehaviour
{
    public SkillServant servant;
    public Vector3 targetFrom;
    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart += MyStart;
    }

    void MyStart(SkillCreated sc)
    {
        targetFrom = servant.owner.arrowPos.position;
        // The angle is taken before the move below, because after the move this direction would be
        // zero.
        float angle = VectorTool.GetAngle(Vector3.right, transform.position - targetFrom);
        transform.rotation = Quaternion.Euler(0, 0, -angle);
        transform.position = targetFrom;
        CzfPrefab cp = GetComponent<CzfPrefab>();
        if (cp != null && cp.loaded == false)
        {
            cp.Load();
        }
    }
}
