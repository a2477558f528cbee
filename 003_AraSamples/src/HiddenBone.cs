/*
 * When the role's injured animation ends, plays an optional effect, shrinks the listed Spine bones
 * to zero scale, reveals the show bone, spawns one of two reaction effects above the role and
 * plays the role's harm sound. Awake hides the show bone so that it appears only after the injury.
 */
using UnityEngine;
using Spine.Unity;

[RequireComponent(typeof(RoleBase))]
public class HiddenBone : MonoBehaviour
{
	public string effectName;
	public Transform showBone;
	public Transform[] hiddenBones;

	RoleBase roleBase;

	void Awake()
	{
		roleBase = GetComponent<RoleBase>();
		// Removing the handler first keeps it from being attached twice.
		roleBase.OnInjuredEnd -= OnInjuredEnd;
		roleBase.OnInjuredEnd += OnInjuredEnd;

		if (showBone != null)
		{
			SkeletonUtilityBone bone = (showBone as Transform).GetComponent<SkeletonUtilityBone>();
			// Override mode lets this transform's scale drive the skeleton bone, so zero scale
			// hides it.
			bone.mode = SkeletonUtilityBone.Mode.Override;
			(showBone as Transform).transform.localScale = Vector3.zero;
		}
	}

	void OnInjuredEnd()
	{
		if (!string.IsNullOrEmpty(effectName))
		{
			EffectManager.current.CreateEffect(effectName, transform.position, transform.rotation, transform.parent, false);
		}

		if (hiddenBones != null && hiddenBones.Length > 0)
		{
			foreach (Transform tran in hiddenBones)
			{
				if (tran != null)
				{
					SkeletonUtilityBone bone = tran.GetComponent<SkeletonUtilityBone>();
					bone.mode = SkeletonUtilityBone.Mode.Override;
					tran.transform.localScale = Vector3.zero;
				}
			}
		}

		if (showBone != null)
		{
			(showBone as Transform).transform.localScale = Vector3.one;
		}

		string animName;
		// The int overload excludes 100, so rolls 51 to 99 (49 of 100) pick the first name.
		if (UnityEngine.Random.Range(0, (int)100) > 50)
			animName = "A_Fx";
		else
			animName = "Aiyou";

		Quaternion q = Quaternion.identity;
		if (FightController.current.revertImage) q = Quaternion.Euler(0, 180, 0);
		FightEffect effect = EffectManager.current.CreateEffect(animName, transform.position, q, transform, false);
		effect.transform.localPosition = new Vector3(2.3f, 3f, 0f);

		string harmSound = GamePara.roleTemplate[roleBase.role.roleId].GetVal<string>("harmSound", null);
		if (!harmSound.IsNullOrEmpty())
			ZSoundTool.instance.PlaySound(harmSound, ZSoundTool.SoundType.fight);
	}

	void OnDestroy()
	{
		if (roleBase != null)
			roleBase.OnInjuredEnd -= OnInjuredEnd;
	}
}
