/*
 * Spins and grows a sprite while the parent role charges a skill, and hides it otherwise. Each
 * fixed step it is driven by the charge fraction, the time since chargeTime over chargeMaxTime.
 */
using UnityEngine;
using System.Collections;

public class RoleChargeEffect : MonoBehaviour
{
	[HideInInspector]
	public RoleController role;
	[HideInInspector]
	public SpriteRenderer sp;

	CzfCoroutine myTask;

	void Awake()
	{
		role = GetComponentInParent<RoleController>();
		sp = GetComponent<SpriteRenderer>();
		sp.sortingOrder = 10;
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
			// Turns the sprite 1000 degrees per second of fixed time.
			transform.Rotate(0, 0, 1000 * CzfFixedUpdateManager.deltaTime);
			Show((CzfFixedUpdateManager.time - role.chargeTime) / role.chargeMaxTime);
		}
		else
		{
			Hidden();
		}
	}

	public void Hidden()
	{
		sp.enabled = false;
	}

	public void Show(float val)
	{
		// Below 0.1 the sprite stays hidden; scale lerps from 1 to 3 with clamping, so 0.5 gives
		// 2, and the sprite turns red once the charge is full.
		if (val < 0.1f)
		{
			Hidden();
			return;
		}
		sp.enabled = true;
		sp.sortingOrder = 9;
		transform.localScale = Vector3.one * Mathf.Lerp(1f, 3f, val);
		if (val > 0.999f)
		{
			sp.color = new Color(1f, 0f, 0f);
		}
		else
		{
			sp.color = new Color(1f, 1f, 1f);
		}
	}
}
