/*
 * Drives a computer-controlled role through four independent fixed-step loops for moving, jumping,
 * attacking and mage creation, each idle until the fight's showEntra flag is set. StartAI restarts
 * the chosen loops and StopAI ends them all. The NP_ methods let a scripted sequence set position,
 * health, energy and allowed skills, toggle the loops, and fire single attacks or moves with
 * success and failure callbacks. The loops start on enable unless the fight types contain
 * "1Tutorial", which leaves control to those methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoleAI : MonoBehaviour
{
	RoleController role;
	/// <summary>
	/// When this list is set, AttackTask fires only skills whose ids are in it; other picks fall
	/// back to Attack(0).
	/// </summary>
	int[] useIDs;

	CzfCoroutine moveTask;
	CzfCoroutine jumpTask;
	CzfCoroutine attackTask;
	CzfCoroutine margeTask;
	float lastAttackTime;

	void Awake()
	{
		role = GetComponent<RoleController>();
	}

	void OnEnable()
	{
		if (!GamePara.FIGHT_SINGLE_TYPES.Contains("1Tutorial"))
			StartAI();
	}

	#region 新手引导接口
	public void NP_Init(
		Vector3? pos,
		float? hp,
		float? mana,
		bool? autoControl,
		int[] useIDs,
		bool[] canUseAction)
	{
		// Each nullable argument is applied only when it has a value.
		if (pos.HasValue)
		{
			transform.position = pos.Value;
		}
		if (hp.HasValue)
		{
			role.hpSlider.value = role.hpSlider.maxValue = hp.Value;
		}
		if (mana.HasValue)
		{
			float oldMana = role.energy;
			// Energy is changed by the difference: energy 3 and mana 10 add 7.
			float del = mana.Value - oldMana; ;
			FightController.current.ChangeEnergy(role, del, true);
		}
		if (autoControl.HasValue)
		{
			if (autoControl.Value)
			{
				// These become StartAI's move, jump, attack and marge flags and stay true unless
				// canUseAction supplies them.
				bool a = true, b = true, c = true, d = true;
				if (canUseAction != null)
				{
					canUseAction.GetNextElement(out a)
					.GetNextElement(out b)
					.GetNextElement(out c)
					.GetNextElement(out d);
				}
				StartAI(a, b, c, d);
			}
			else
			{
				StopAI();
			}
		}
		if (useIDs != null)
			this.useIDs = useIDs;
	}

	public void NP_Attack(
		int skillID,
		Vector3 targetPos,
		float waitCount,
		CzfEvent sucessedCallback,
		CzfEvent failedCallback)
	{
		CzfEvent<Skill, Vector2> AttackCzfAction = null;
		// One-shot handler: it unsubscribes after the first attack event, whichever skill that
		// event reports; the matching skill waits waitCount seconds and then succeeds, and any
		// other skill fails.
		AttackCzfAction = (_skill, _targetPos) =>
		{
			if (skillID == _skill.skillId)
			{
				role.StartCzfTask(NP_Attack_WaitTask(waitCount, sucessedCallback));
			}
			else if (failedCallback != null)
				failedCallback();
			role.OnAttack -= AttackCzfAction;
		};
		role.OnAttack += AttackCzfAction;
		role.Attack(skillID, targetPos, skillID);
	}
	IEnumerator NP_Attack_WaitTask(float waitCount, CzfEvent sucessedCallback)
	{
		while (waitCount > 0)
		{
			yield return CzfFixedUpdateManager.wait;
			waitCount -= CzfFixedUpdateManager.deltaTime;
		}
		if (sucessedCallback != null)
			sucessedCallback();
	}

	public void NP_MoveTo(
		Vector2 movePos,
		CzfEvent sucessedCallback,
		CzfEvent failedCallback)
	{
		ZFindRoad.MoveToPos(transform.position, movePos, 0.3f, role, (result) =>
		{
			if (result)
			{
				if (sucessedCallback != null)
					sucessedCallback();
			}
			else if (failedCallback != null)
				failedCallback();
		});
	}

	public bool NP_Mage(int mage)
	{
		role.roleMage.magePoint = role.roleMage.myNeedPoint;
		role.roleMage.CreateMage(mage);
		return true;
	}

	public void NP_UseSkill(int[] skillIDs)
	{

	}
	#endregion

	#region AI接口
	public void StartAI(
		bool move = true,
		bool jump = true,
		bool attack = true,
		bool marge = true)
	{
		// Stopping first keeps repeated calls from running duplicate loops.
		StopAI();
		if (move)
			moveTask = this.StartCzfTask(MoveTask(), "RoleAI.MoveTask");
		if (jump)
			jumpTask = this.StartCzfTask(JumpTask(), "RoleAI.JumpTask");
		if (attack)
			attackTask = this.StartCzfTask(AttackTask(), "RoleAI.AttackTask");
		if (marge)
			margeTask = this.StartCzfTask(MargeTask(), "RoleAI.MargeTask");
	}

	public void StopAI()
	{
		this.StopCzfTask(moveTask);
		this.StopCzfTask(jumpTask);
		this.StopCzfTask(attackTask);
		this.StopCzfTask(margeTask);
		moveTask = null;
		jumpTask = null;
		attackTask = null;
		margeTask = null;
	}

	IEnumerator MargeTask()
	{
		while (true)
		{
			yield return CzfFixedUpdateManager.wait;
			if (!FightController.current.showEntra)
				continue;

			//站稳时再搓
			float stay = 3f;
			while (stay > 0)
			{
				yield return CzfFixedUpdateManager.wait;
				stay -= CzfFixedUpdateManager.deltaTime;
			}

			// After the 3-second wait, a random mage is created when points suffice; energy then
			// rises by 1 each cycle either way.
			if (role.roleMage.magePoint >= role.roleMage.myNeedPoint)
			{
				int randIndex = FightController.Rand(0, role.roleMage.randMage.Count);
				role.roleMage.CreateMage(role.roleMage.randMage[randIndex]);
			}

			FightController.current.ChangeEnergy(role, 1f, false);
		}
	}

	IEnumerator AttackTask()
	{
		while (true)
		{
			yield return CzfFixedUpdateManager.wait;
			if (!FightController.current.showEntra)
				continue;

			float stay = 0.5f;
			while (stay > 0)
			{
				yield return CzfFixedUpdateManager.wait;
				stay -= CzfFixedUpdateManager.deltaTime;
			}

			// Above half energy (for example 6 of 10) a random skill is tried; a permitted skill
			// fires only once aiAttackCd has passed since the last attack, and an excluded one
			// becomes Attack(0).
			if (role.energy > role.energyMax / 2)
			{
				int randIndex = FightController.Rand(0, role.skills.Count);
				if (useIDs == null || useIDs.Constains(new int[] { role.skills[randIndex].id }))
				{
					if (CzfFixedUpdateManager.time - lastAttackTime > GamePara.gameConfig.GetVal("aiAttackCd", 0f))
					{
						lastAttackTime = CzfFixedUpdateManager.time;
						Attack(role.skills[randIndex].id);
					}
				}
				else
					Attack(0);
			}
			else
				Attack(0);
		}
	}

	IEnumerator JumpTask()
	{
		while (true)
		{
			yield return CzfFixedUpdateManager.wait;
			if (!FightController.current.showEntra)
				continue;

			float stay = FightController.Rand(0.5f, 5f);
			while (stay > 0)
			{
				yield return CzfFixedUpdateManager.wait;
				stay -= CzfFixedUpdateManager.deltaTime;
				// Standing on the team's base stage ends the wait early with an extra Jump before
				// the usual one.
				if (role.roleTrans.now == role.team.stageBase)
				{
					Jump();
					break;
				}
			}
			Jump();
		}
	}

	IEnumerator MoveTask()
	{
		while (true)
		{
			yield return CzfFixedUpdateManager.wait;
			if (!FightController.current.showEntra)
				continue;

			float stay = FightController.Rand(0.1f, 1f);
			while (stay > 0)
			{
				yield return CzfFixedUpdateManager.wait;
				stay -= CzfFixedUpdateManager.deltaTime;
				Move(0);
			}

			float centerX = role.team.stageBase.myCollider.bounds.center.x;
			float len = Mathf.Abs(role.team.stageBase.myCollider.bounds.size.x);
			int moveType = 0;
			// The sign comes from the role's side of the base stage's center and is flipped when
			// the role faces right.
			if (transform.position.x > centerX)
			{
				moveType = 1;
			}
			else
			{
				moveType = -1;
			}

			if (transform.right.x > 0)
			{
				moveType = -moveType;
			}

			// Walk time is half the stage width over move speed: width 10 and speed 2 give 2.5,
			// then a random 1.25 to 2.5 seconds.
			float maxTime = len / 2 / role.moveSpeed;
			stay = FightController.Rand(maxTime / 2, maxTime);
			while (stay > 0)
			{
				yield return CzfFixedUpdateManager.wait;
				stay -= CzfFixedUpdateManager.deltaTime;
				Move(moveType);
			}
		}
	}

	void Move(int moveType)
	{
		role.Move(moveType);
	}

	public void Jump()
	{
		role.Jump();
	}

	public void Attack(int skillId)
	{
		// The cached target is replaced by the nearest enemy once it is missing or dead.
		if (target == null || target.death)
			target = role.team.otherTeam.GetNearRole(transform.position);

		if (target != null)
			role.Attack(skillId, target.harmAble.transform.position, skillId);
	}

	public void SetTarget()
	{
		// Sends the nearest enemy position and skill id 0 through frame sync under this AI's
		// index.
		Vector3 vec = role.team.otherTeam.GetNearPosition(transform.position, 1);

		CzfSingleton<FrameSync>.current.SetSyncFrameData(FightController.K_SetTargetX, vec.x, role.aiIndex);
		CzfSingleton<FrameSync>.current.SetSyncFrameData(FightController.K_SetTargetY, vec.y, role.aiIndex);
		CzfSingleton<FrameSync>.current.SetSyncFrameData(FightController.K_SetTarget_SkillId, 0, role.aiIndex);
	}

	RoleController target;
	#endregion
}
