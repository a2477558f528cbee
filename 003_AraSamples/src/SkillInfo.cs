/*
 * Holds one skill's display and cost data, built by Create from the level-up table for a role;
 * Cost adds the role's status modifier when a status exists.
 */
using UnityEngine;
using System.Collections;

public class SkillInfo
{
	public int id;
	public int modelId;
	public string name;
	public string icon;
	public bool waitBoom;
	public float cd;
	int _cost;
	public int lvupcost;
	public int nextlvid;
	public RoleController role;

	public float Cost
	{
		get
		{
			if (role.status == null)
			{
				return _cost;
			}
			else
			{
				// A base cost of 5 with a change of -2 yields 3.
				return _cost + role.status.GetSkillCostChange(id);
			}
		}
	}

	public static SkillInfo Create(int id, RoleController role)
	{
		Hashtable info = Skill.GetLvUpInfo(GamePara.skillTemplate[id], role, id);
		// cd is read from the "posttime" entry, and waitBoom starts false.
		SkillInfo skillInfo = new SkillInfo()
		{
			id = id,
			role = role,
			_cost = info.GetVal("cost", 0),
			lvupcost = info.GetVal<int>("lvupcost", 0),
			name = info.GetVal<string>("name", null),
			icon = info.GetVal<string>("icon", null),
			nextlvid = info.GetVal<int>("nextlvid", 0),
			cd = info.GetVal<float>("posttime", 0),
			modelId = info.GetVal<int>("modelid", 0),
			waitBoom = false,
		};
		return skillInfo;
	}
}
