/*
 * Shows a named effect at the owning role's bow point when the servant starts, and stops it when
 * the servant is destroyed. Both handlers are hooked in Awake, so a SkillServant must sit on the
 * same object.
 */
using UnityEngine;
using DG.Tweening;

public class AddEffectToBow : MonoBehaviour
{
    public string effect;
    public SkillServant servant;
    FightEffect ef;
    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart += MyStart;
        servant.OnMyDestroy += MyDestroy;
    }

    void MyDestroy(SkillCreated sv, RoleController fromRole)
    {
        if (ef != null)
        {
            if (ef.gameObject != null)
            {
                ef.MyStop();
            }
        }
    }

    void MyStart(SkillCreated sc)
    {
        if (servant.owner != null)
        {
            if (effect != string.Empty && effect != null)
            {
                // Parenting to bowPos makes the effect follow the bow as it moves.
                ef = EffectManager.current.CreateEffect(effect, servant.owner.bowPos.position, servant.owner.bowPos.rotation, servant.owner.bowPos, true);
            }
        }
    }
}
