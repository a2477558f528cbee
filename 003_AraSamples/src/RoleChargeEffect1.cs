/*
 * Particle form of the charge indicator: each fixed step the parent role's charge fraction selects
 * no effect below 0.5, effect1 while the charge builds and effect2 once it is full. Both effects
 * hide when no skill is charging.
 */
using UnityEngine;
using System.Collections;

public class RoleChargeEffect1 : MonoBehaviour
{
	[HideInInspector]
	public RoleController role;
	public ParticleSystem effect1;
	public ParticleSystem effect2;

	CzfCoroutine myTask;

	void Awake()
	{
		role = GetComponentInParent<RoleController>();
		Hidden();
	}

	void OnEnable()
	{
		if (CzfFixedUpdateManager.current != null)
		{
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

	void MyFixedUpdate()
	{
		if (role != null && role.chargeSkillId != 0)
		{
			Show((CzfFixedUpdateManager.time - role.chargeTime) / role.chargeMaxTime);
		}
		else
		{
			Hidden();
		}
	}

	public void Hidden()
	{
		// The activeSelf checks avoid redundant SetActive calls each fixed step.
		if (effect1.gameObject.activeSelf)
			effect1.gameObject.SetActive(false);
		if (effect2.gameObject.activeSelf)
			effect2.gameObject.SetActive(false);
	}

	public void Show(float val)
	{
		// chargeMaxTime 2 with 1.5 seconds charged gives 0.75 and shows effect1; 2 seconds gives 1
		// and switches to effect2.
		if (val < 0.5f)
		{
			Hidden();
			return;
		}
		if (val > 0.999f)
		{
			if (effect1.gameObject.activeSelf)
				effect1.gameObject.SetActive(false);
			if (!effect2.gameObject.activeSelf)
				effect2.gameObject.SetActive(true);
		}
		else
		{
			if (!effect1.gameObject.activeSelf)
				effect1.gameObject.SetActive(true);
			if (effect2.gameObject.activeSelf)
				effect2.gameObject.SetActive(false);
		}
	}
}
