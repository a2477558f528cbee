/*
 * Plays a named effect when an enemy SkillArrow triggers the servant. The effect spawns at
 * servant.effectParent with that transform as parent, so it follows the servant; arrows of the
 * servant's own team are ignored.
 */
using UnityEngine;
public class ShowEffectOnTriggerArrow : MonoBehaviour
{
    public string effect;
    SkillServant servant;
    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnTrigger -= MyTrigger;
        servant.OnTrigger += MyTrigger;
    }

    void MyTrigger(MyCollider2D collider)
    {
        if (collider.owner is SkillArrow)
        {
            var arrow = (SkillArrow)collider.owner;
            if (arrow.GetTeam() != servant.GetTeam())
            {
                EffectManager.current.CreateEffect(effect, servant.effectParent.position, servant.effectParent.rotation, servant.effectParent);
            }
        }
    }
}
