/// <summary>
/// While active, Execute adds one true to the target role's isStopEnergy list and MyStop removes
/// one; targets that are not roles are ignored.
/// </summary>
public class Ability1084 : AbilityBase
{
    private RoleController role;

    public Ability1084()
    {
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is RoleController)
        {
            this.role = (RoleController)para.target;
            this.role.status.isStopEnergy.Add(true);
        }
    }

    public override void MyStop()
    {
        base.MyStop();
        if (this.role != null)
        {
            this.role.status.isStopEnergy.Remove(true);
        }
    }
}
