/*
 * Holds one player's formation data: the raw formation, member and user tables, the owning team,
 * and counters for deaths and anger. The constructor keeps references to the tables passed in and
 * starts index at zero.
 */
using System.Collections;
using System.Collections.Generic;
public class UserFormation
{
    public Hashtable formation;
    public List<Hashtable> userMarges;
    public Hashtable userInfo;

    public int index = 0;
    public int userId;
    public Team team;

    //记录阵亡次数
    public int deathCount;
    public float anger;

    public UserFormation(Hashtable formation,List<Hashtable>userMarges, int userId, Hashtable userInfo, Team team)
    {
        this.formation = formation;
        this.userMarges = userMarges;
        this.index = 0;
        this.userId = userId;
        this.userInfo = userInfo;
        this.team = team;
    }
}
