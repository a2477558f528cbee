/*
 * Makes the servant above sa follow its owner's aim. Execute subscribes OnAim to the owning role's
 * OnAim event, which moves the servant to each aimed position, and MyStop unsubscribes.
 */
using DG.Tweening;

using UnityEngine;
public class Ability1039 : AbilityBase
{
    private SkillServant servant;
    private RoleController role;
    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant == null)
        {
            Debug.LogError("挂载错误");
            return;
        }
        role = servant.owner;
        // Remove-then-add keeps a single subscription even if Execute runs more than once.
        role.OnAim -= OnAim;
        role.OnAim += OnAim;
    }

    public void OnAim(Vector2 pos)
    {
        servant.transform.position = pos;
    }

    public override void MyStop()
    {
        base.MyStop();
        if (role != null)
        {
            role.OnAim -= OnAim;
        }
    }
}
