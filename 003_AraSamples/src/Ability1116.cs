/*
 * Makes the enclosing SkillCreated act as a wall of the given width and height, centred on its x,
 * against one target role. A coroutine on the SkillCreated runs every fixed step. If the role is
 * unfrozen and within the wall's vertical span, it clamps the role's x to the side it was on at
 * the start. MyStop stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 障碍物
/// </summary>
public class Ability1116 : AbilityBase
{
	public float height;
	public float width;
	private SkillCreated skillCreated;
	private RoleController tarRole;
	bool isLeft;
	private CzfCoroutine coro;

	public override void LoadConfig(Hashtable config)
	{
		base.LoadConfig(config);
		string[] nums = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
		height = System.Convert.ToSingle(nums[0]);
		width = System.Convert.ToSingle(nums[1]);
	}

	public override void Execute(TAEventPara para)
	{
		base.Execute(para);
		skillCreated = sa.GetComponentInParent<SkillCreated>();
		
		if (skillCreated==null)
		{
			throw new System.Exception("skillCreated == null  父对象 "+ sa.transform.parent);
		}
		if (para.target is RoleController)
		{
			tarRole = para.target as RoleController;
		}
		else
		{
			throw  new System.Exception("目标错误 只能挂在角色上 ");
		}

		isLeft = GetIsAtLeft(tarRole);
		coro = skillCreated.StartCzfTask(SetPos());
	}

	/// <summary>
	/// When the role is above the wall's base, it counts only if it is below base + height.
	/// Otherwise it counts only if it is within 1 unit of the base.
	/// </summary>
	bool AtRange(RoleController role)
	{
		if (role.transform.position.y > skillCreated.transform.position.y)
		{
			 return role.transform.position.y < skillCreated.transform.position.y + height;
		}
		else
		{
			return Mathf.Abs(role.transform.position.y - skillCreated.transform.position.y)<1;
		}
	}

	bool GetIsAtLeft(RoleController role)
	{
		return role.transform.position.x < skillCreated.transform.position.x;
	}
	IEnumerator SetPos()
	{
		while (true)
		{
			// The loop ends once the role reference compares equal to null.
			if (tarRole == null)
			{
				break;
			}
			else
			{
				if (!tarRole.status.IsFrozen())
				{
					if (AtRange(tarRole))
					{
						if (isLeft)
						{
							// For example, with a wall at x = 10 and a width of 2, a role on the
							// left side is held at x ≤ 9.
							if (tarRole.transform.position.x > skillCreated.transform.position.x - width / 2)
							{
								tarRole.transform.position = VectorTool.SetX(tarRole.transform.position, skillCreated.transform.position.x - width / 2);
							}

						}
						else
						{
							if (tarRole.transform.position.x < skillCreated.transform.position.x + width / 2)
							{
								tarRole.transform.position = VectorTool.SetX(tarRole.transform.position, skillCreated.transform.position.x + width / 2);
							}

						}

					}
					else
					{
						//重新检查方位
						isLeft = GetIsAtLeft(tarRole);
					}
				}
			}
			
			// The wait comes at the end of the loop, so the first clamp happens in the same step
			// the task starts.
			yield return CzfFixedUpdateManager.wait;
			
		}
	}
	/// <summary>
	/// 脚本被删除时
	/// </summary>
	public override void MyStop()
	{
		base.MyStop();
		skillCreated.StopCzfTask(coro);
	}
}
