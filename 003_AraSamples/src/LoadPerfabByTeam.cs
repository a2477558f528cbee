/*
 * On start, spawns goL as a child of pos when the owner is on the left team and goR otherwise,
 * using pos's position and rotation. Nothing spawns when there is no owner.
 */
using UnityEngine;

public class LoadPerfabByTeam:MonoBehaviour
{
    public Transform pos;
    public GameObject goL;
    public GameObject goR;
    public SkillServant servant;

    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart += MyStart;
    }

    void MyStart(SkillCreated sc)
    {
        if (servant.owner != null)
        {
            if (servant.owner.team == FightController.current.teamL)
            {
                Instantiate(goL, pos.position, pos.rotation,pos);
            }
            else
            {
                Instantiate(goR, pos.position, pos.rotation,pos);
            }
        }
    }
}
