/*
 * On start, moves this object under the right lower floor if its world X is positive and under the
 * left one otherwise. It then sets its local X to +5 or -5, keeping the sign it has under the new
 * floor.
 */
using UnityEngine;
public class ParentOtherFloor : MonoBehaviour
{
    public SkillServant servant;
    void Awake()
    {
        // The servant is looked up in parents as well, so this component can sit on a child of the
        // skill object.
        servant = GetComponentInParent<SkillServant>();
        servant.OnMyStart += (SkillCreated sc) =>
        {
            if (transform.position.x > 0)
            {
                transform.SetParent(FightMap.current.rightDown.transform);
            }
            else
            {
                transform.SetParent(FightMap.current.leftDown.transform);
            }
            // SetParent keeps the world position, so this sign is the side relative to the new
            // floor; for example, local X 2.3 becomes 5.
            if (transform.localPosition.x > 0)
            {
                transform.localPosition = VectorTool.SetX(transform.localPosition, 5);
            }
            else
            {
                transform.localPosition = VectorTool.SetX(transform.localPosition, -5);
            }
        };
    }
}
