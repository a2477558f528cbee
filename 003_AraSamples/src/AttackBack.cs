/*
 * Reacts to the role's harm event: the first hit that leaves health under 55% plays the injured
 * animation, and a SkillArrow hit with a positive "back" value knocks the role back while a
 * fixed-step task holds the hurt state.
 */
using UnityEngine;
using System.Collections;

public class AttackBack : CzfMonoBehaviour
{
	RoleController role;
	RoleTransform roleTrans;
	int injured;

	public void MyStart(RoleController role)
	{
		this.role = role;
		roleTrans = role.roleTrans;
		role.OnHarm += OnHarm;
	}

	void OnHarm(float harm, object source)
	{
		if (harm > 0 && injured == 0)
		{
			float hp = role.harmAble.slider.value / role.harmAble.slider.maxValue;
			if (hp < 0.55f)
			{
				// This counter is never reset, so each instance takes this path only once.
				injured += 1;
				role.roleBase.PlayInjured();
				return;
			}
		}
		if (source is SkillArrow)
		{
			SkillArrow arrow = source as SkillArrow;
			int back = arrow.info.GetVal("back", 0);
			float backlen = arrow.info.GetVal("backlen", 0f);

			if (back > 0 && !role.status.CantBack())
			{
				float hurtTime = role.roleBase.GetHurtTime(back);
				float maxTime = hurtTime * 0.3f;
				CzfFixedUpdateManager.current.StartTask(Attack(hurtTime, back), this);
				// Speed works out to 2*backlen/maxTime, so slowing at acc reaches zero after
				// maxTime having covered backlen: backlen 3 and hurt time 2 give maxTime 0.6, acc
				// 16.7 and speed 10.
				float acc = backlen * 2 / (maxTime * maxTime);
				float speed = backlen / maxTime + maxTime * acc / 2;
				roleTrans.SetBackSpeed(speed, acc);
			}
		}
	}

	IEnumerator Attack(float time, int back)
	{
		int accLock = role.roleBase.attLocks.Count;
		if (accLock == 0)
			role.roleBase.SetHurt(back);

		if (back == 2)
			role.status.cantAttack.Add(true);

		while (time > 0)
		{
			yield return CzfFixedUpdateManager.wait;
			time -= CzfFixedUpdateManager.deltaTime;
		}

		if (back == 2)
			role.status.cantAttack.Remove(true);
	}
}
