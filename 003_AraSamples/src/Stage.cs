/*
 * Platform that roles stand on and that can be a destructible servant. Awake hooks the servant's
 * start and harm events, and each harm either plays hit feedback or destroys the stage. The start
 * task configures the servant before raising OnMyStart.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stage : MonoBehaviour
{
	public CzfEvent<Stage> OnMyStart;
	[NonSerialized]
	public BoxCollider2D myCollider;
	[NonSerialized]
	public ServantPos sPos;
	public SkillServant servant;
	public bool destoryed;

	[NonSerialized]
	public string perfabId = "YP_Stage";
	public bool canStand = true;
	[NonSerialized]
	public bool canTirgger = true;
	[NonSerialized]
	public string hitEffect = "BDXS_fx";
	[NonSerialized]
	public string destroyEffect = "BDXC_fx";
	[NonSerialized]
	public string hitSound = string.Empty;
	[NonSerialized]
	public string destroySound = string.Empty;
	[NonSerialized]
	public List<RoleController> standRoles = new List<RoleController>();

	/// <summary>
	/// Center of the collider's top edge: bounds centered at (2, 1) with the top at 1.5 give (2,
	/// 1.5).
	/// </summary>
	public Vector2 GetUpPos()
	{
		return myCollider.bounds.center.SetY(myCollider.bounds.max.y);
	}

	void Awake()
	{
		myCollider = GetComponent<BoxCollider2D>();
		servant = GetComponent<SkillServant>();
		if (servant != null)
		{
			// Removing the handlers first keeps them from being attached twice.
			servant.OnMyStart -= MyStart;
			servant.OnMyStart += MyStart;
			servant.OnHarm -= OnHarm;
			servant.OnHarm += OnHarm;
		}
	}

	void OnHarm(float harm, MonoBehaviour harmFrom)
	{
		if (destoryed)
			return;

		float hp = servant.harmAble.slider.value;
		// The stage is destroyed only when harm exceeds the current slider value: 10 against 8
		// destroys it, while 8 against 8 plays the hit effect.
		if (harm > hp)
		{
			RoleController fromRole = null;
			// Credits the skill's owner or the role itself; any other source passes null.
			if (harmFrom is SkillCreated)
				fromRole = (harmFrom as SkillCreated).owner;
			else if (harmFrom is RoleController)
				fromRole = harmFrom as RoleController;
			MyDestory(fromRole);
		}
		else
		{
			if (!hitEffect.IsNullOrEmpty())
				EffectManager.current.CreateEffect(hitEffect, transform.position, transform.rotation, FightController.current.transform, true);
			if (!hitSound.IsNullOrEmpty())
				ZSoundTool.instance.PlaySound(hitSound, ZSoundTool.SoundType.fight);
		}
	}

	public void MyDestory(RoleController fromRole)
	{
		if (destoryed)
			return;
		// The flag is set first, even without a collider, so later harm or destroy calls return
		// early.
		destoryed = true;
		if (GetComponent<Collider2D>() != null)
		{
			EffectManager.current.CreateEffect(destroyEffect, transform.position, transform.rotation, FightController.current.transform, true);
			if (!destroySound.IsNullOrEmpty())
				ZSoundTool.instance.PlaySound(destroySound, ZSoundTool.SoundType.fight);
			servant.MyDestroy(fromRole, true);
		}
	}

	void MyStart(SkillCreated sc)
	{
		StartCoroutine(MyStartTask());
	}

	IEnumerator MyStartTask()
	{
		perfabId = servant.info.GetVal("id", perfabId);

		// Servant type and collider are set once the start event's frame has finished.
		yield return new WaitForEndOfFrame();
		servant.type = FightController.Type.team;
		MyCollider2D myCollider = servant.GetComponentInChildren<MyCollider2D>();
		if (myCollider != null)
		{
			myCollider.SetOnlyAccept(true);
		}
		if (OnMyStart != null)
			OnMyStart(this);
	}
}
