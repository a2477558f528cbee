/// <summary>
/// While active, Execute adds one true to the target role's cantSkill2 list and MyStop removes one;
/// targets that are not roles are left untouched.
/// </summary>
public class Ability1085 : AbilityBase
{
    private RoleController role;

    public Ability1085()
    {
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is RoleController)
        {
            this.role = (RoleController)para.target;
            this.role.status.cantSkill2.Add(true);
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (this.role != null)
        {
            this.role.status.cantSkill2.Remove(true);
        }
    }
}
