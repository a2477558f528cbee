/*
 * Base for a role's visual body: subclasses override the empty virtual hooks for attack, hurt,
 * death, entrance and jump animations. The base itself resets renderer sort order on start and
 * runs MyFixedUpdate every fixed step while enabled.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityChan;

public class RoleBase : CzfMonoBehaviour
{
	public CzfEvent OnEntranceEnd;
	public bool entranceEnd;
	public CzfEvent OnInjuredEnd;

	public RoleController role;
	public RoleTransform roleTrans;
	/// <summary>
	/// Attack lock counter: each LockAtt adds an entry and each UnLockAtt removes one, and a
	/// nonzero count makes AttackBack skip SetHurt.
	/// </summary>
	[NonSerialized]
	public List<bool> attLocks = new List<bool>();

	CzfCoroutine myTask;

	public virtual void MyStart(RoleController role)
	{
		this.role = role;
		roleTrans = role.roleTrans;

		Renderer[] renders = GetComponentsInChildren<Renderer>();
		foreach (Renderer render in renders)
		{
			if (render.enabled)
			{
				render.sortingOrder = 0;
			}
		}
	}

	public virtual void Start()
	{

	}

	void OnEnable()
	{
		if (CzfFixedUpdateManager.current != null)
		{
			// The old task is stopped first so that re-enabling does not leave two loops; nothing
			// starts if the manager is absent.
			CzfFixedUpdateManager.current.StopTask(myTask);
			myTask = CzfFixedUpdateManager.current.StartTask(MyFixedTask(), this);
		}
	}
	IEnumerator MyFixedTask()
	{
		while (true)
		{
			yield return CzfFixedUpdateManager.wait;
			MyFixedUpdate();
		}
	}

	protected virtual void MyFixedUpdate()
	{

	}

	public virtual void LockAtt()
	{
		attLocks.Add(true);
	}

	public virtual void UnLockAtt()
	{
		attLocks.Remove(true);
	}

	public virtual void Attack(string action, float angle)
	{

	}

	public virtual void PerAttack(float angle)
	{

	}

	public virtual void ResetAttack()
	{

	}

	public virtual void PlayBigSkillPos()
	{

	}

	public virtual void StopBigSkillPos()
	{

	}

	public virtual void PlayDeath()
	{

	}

	public virtual void PlayEntrance()
	{

	}

	public virtual void SetSpeed(float speed)
	{

	}

	public virtual void SetHurt(int back)
	{

	}

	public virtual void PlayInjured()
	{

	}

	public virtual void StartJumpBegin()
	{

	}

	public virtual void StopJumpBegin()
	{

	}

	public virtual float GetHurtTime(int back)
	{
		// Default hurt time, which AttackBack counts down in seconds of fixed time.
		return 1;
	}
}
