/*
 * Drives a skill servant sideways across its team's floor stage. Execute picks a target point
 * distance units to the left or right of the servant and restarts MyMove. Each step, MyMove keeps
 * the servant inside the floor's bounds and then steps it toward that point. Reaching a floor edge
 * flips isLeft, which changes only the direction chosen by the next Execute.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ability1125 : AbilityBase
{
	private float speed;
	private float distance;
	private SkillServant servant;
	private Vector2 targetPos;
	private CzfCoroutine myCoroutine;
	private Stage down;
	private bool isLeft = true;

	public Ability1125()
	{
	}

	public override void LoadConfig(Hashtable config)
	{
		base.LoadConfig(config);
		// abilitynumber holds '|'-separated values: speed first, then the horizontal distance.
		string[] num = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
		speed = System.Convert.ToSingle(num[0]);
		distance = System.Convert.ToSingle(num[1]);
	}

	public override void Execute(TAEventPara para)
	{
		base.Execute(para);
		servant = sa.GetComponentInParent<SkillServant>();
		if (para.target is SkillServant)
		{
			if (isLeft)
				targetPos = (Vector2)servant.transform.position + Vector2.left * distance;
			else
				targetPos = (Vector2)servant.transform.position + Vector2.right * distance;
		}
		else
		{
			// targetPos keeps its previous value here, yet the movement below still restarts.
			Debug.LogError("目标错误:" + para.target.name);
		}

		if (servant.GetTeam().left)
		{
			down = FightMap.current.leftDown;
		}
		else
		{
			down = FightMap.current.rightDown;
		}

		MonoBehaviourTool.StopCzfTask(servant,myCoroutine);
		myCoroutine = MonoBehaviourTool.StartCzfTask(servant,MyMove());
	}

	IEnumerator MyMove()
	{
		Vector3 pos = servant.transform.position;
		while (true)
		{
			yield return CzfFixedUpdateManager.wait;
			pos = servant.transform.position;

			// Example: crossing the right edge clamps x to bounds.max.x and sets isLeft, so the
			// next Execute aims distance units to the left.
			if (pos.x > down.myCollider.bounds.max.x)
			{
				pos = VectorTool.SetX(pos, down.myCollider.bounds.max.x);	
				isLeft = true;
			}
			if (pos.x < down.myCollider.bounds.min.x)
			{
				pos = VectorTool.SetX(pos, down.myCollider.bounds.min.x);
				isLeft = false;
			}
			// bounds.max.y is the floor's top surface, and a servant below it is pushed back up at
			// the start of each step.
			if (pos.y < down.myCollider.bounds.max.y)
			{
				pos = VectorTool.SetY(pos, down.myCollider.bounds.max.y);
			}
	
			servant.transform.position = pos;
			// Translate without a Space argument moves along the servant's local axes.
			servant.transform.Translate((targetPos - (Vector2)pos).normalized * speed * CzfFixedUpdateManager.deltaTime);
		}
	}

	public override void MyStop()
	{
		base.MyStop();
		if(servant != null){
			MonoBehaviourTool.StopCzfTask(servant,myCoroutine);
		}
	}
}
