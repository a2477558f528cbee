/*
 * Takes incoming damage or healing for a unit, scales it, raises hit events, reports the loss to
 * the match and shows floating numbers. Harm scales the value and resolves the attacking role,
 * then calls DiffHp. DiffHp rolls for a critical hit, reports the change and lowers the HpSlider
 * value. It also queues the amount, and HarmQueueTask shows queued amounts one at a time. Init
 * must run first to set the slider, owner and team.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HarmAble : MonoBehaviour
{
	public bool is3D = false;
	public Transform harmPos;
	[System.NonSerialized]
	public HpSlider slider;
	[System.NonSerialized]
	public MonoBehaviour owner;
	[System.NonSerialized]
	public Team team;
	[System.NonSerialized]
	public List<float> harmRate = new List<float>();
	public event CzfEvent<float, MonoBehaviour> OnHarm;
	public event CzfEvent<float, RoleController> OnDiffHp;
	public event CzfEvent<RoleController> OnDie;
	private CzfCoroutine myTask;
	private Queue<float> harmQueue = new Queue<float>();

	/// <summary>
	/// Negative values are healing and pass through unscaled. Damage is multiplied by every entry
	/// in harmRate and then by GamePara.harmAdd, so 100 with rates [0.5, 2] becomes 100 times
	/// harmAdd.
	/// </summary>
	private float GetHarm(float harm, MonoBehaviour source)
	{
		if (harm < 0)
		{
			return harm;
		}
		else
		{
			float result = harm;
			
			foreach (float rate in harmRate)
			{
				result *= rate;
			}
			return result * GamePara.harmAdd;
		}
	}

	public Team GetTeam()
	{
		return team;
	}

	private void OnEnable()
	{
		if (CzfFixedUpdateManager.current == null)
		{
			return;
		}
		// Stopping the old task first keeps a single display loop running after repeated enables.
		if (harmPos != null && harmPos.gameObject.activeSelf)
		{
			CzfFixedUpdateManager.current.StopTask(myTask);
			myTask = CzfFixedUpdateManager.current.StartTask(HarmQueueTask(), this);
		}
		if (slider != null && slider.gameObject != null)
		{
			slider.gameObject.SetActive(true);
		}
	}

	private void OnDisable()
	{
		if (slider != null && slider.gameObject != null)
		{
			slider.gameObject.SetActive(false);
		}
	}

	public void Init(HpSlider slider, MonoBehaviour owner)
	{
		if (slider == null)
		{
			// This only logs; the null slider is still stored, and DiffHp then skips all slider
			// and display work.
			Debug.LogError("血条不能为空");
		}
		this.slider = slider;
		this.owner = owner;
		if (owner is SkillCreated)
		{
			var skillCreated = owner as SkillCreated;
			team = skillCreated.GetTeam();
		}
		else if (owner is RoleController)
		{
			team = (owner as RoleController).team;
		}


		if (harmPos != null && harmPos.gameObject.activeSelf)
		{
			CzfFixedUpdateManager.current.StopTask(myTask);
			myTask = CzfFixedUpdateManager.current.StartTask(HarmQueueTask(), this);
		}
	}

	public void Harm(float harm, MonoBehaviour source)
	{
		// After scaling, a zero amount raises no events and changes no health.
		harm = GetHarm(harm, source);
		if (harm == 0)
		{
			return;
		}
		if (OnHarm != null)
		{
			OnHarm(harm,source);
		}
		if (owner is SkillServant)
		{
			var servant = owner as SkillServant;
			if (servant.OnHarm != null)
			{
				servant.OnHarm(harm, source);
			}
		}
		// The attacker is the owner of a SkillCreated source or the RoleController itself; any
		// other source leaves it null.
		RoleController fromRole = null;
		if (source is SkillCreated)
		{
			fromRole =(source as SkillCreated).owner;
		}else if(source is RoleController)
		{
			fromRole = source as RoleController;
		}

		if (fromRole != null && fromRole.OnHitHarm != null)
		{
			fromRole.OnHitHarm(harm, this);
		}

		DiffHp(harm, fromRole);
	}

	/// <summary>
	/// When net is true the change was already decided elsewhere: the control check, critical roll
	/// and reporting are skipped, and only the slider, events and display run.
	/// </summary>
	public virtual void DiffHp(float harm, RoleController fromRole, bool net = false)
	{
		if (harm.Equals(0))
		{
			return;
		}
		if (!net && !FightController.current.CheckMyControl(fromRole))
		{
			return;
		}
		if (!net)
		{
			bool isCritical = false;
			if (harm > 0 && fromRole != null)
			{
				int critical = HashtableTool.GetVal(fromRole.info, "critical", 0);
				// The frame counter acts as the roll, so a critical stat of 20 makes remainders 0
				// to 20 critical, 21 frames in every 100.
				if (FightController.current.frameCount % 100 <= critical)
				{
					isCritical = true;
				}
			}
			if (isCritical)
			{
				harm *= 1.5f;
			}
			if (owner is SkillServant)
			{
				SkillServantManager.current.ServantDiff((owner as SkillServant).myId, harm, fromRole);
			}
			if (owner is RoleController)
			{
				var roleController = owner as RoleController;
				FightController.current.RoleDiff(roleController.id, harm, fromRole, isCritical);
			}

		}

		if (slider != null)
		{
			// The amount is floored before display and subtraction, so 12.7 damage shows and
			// removes 12, and healing of -3.5 adds 4.
			harm = Mathf.Floor(harm);
			if (OnDiffHp != null)
			{
				OnDiffHp(harm, fromRole);
			}
			slider.value -= harm;
			harmQueue.Enqueue(harm);
			// OnDie fires on every change that leaves the value at or below zero.
			if (slider.value <= 0)
			{
				if (OnDie != null)
				{
					OnDie(fromRole);
				}
			}
		}
	}

	/// <summary>
	/// Runs on the fixed-update manager and shows at most one queued number every
	/// GamePara.minDiffHpRate seconds. The timer resets only when a number is shown, so after a
	/// quiet spell the next amount appears on the next tick. The loop ends once harmPos is gone or
	/// inactive.
	/// </summary>
	IEnumerator HarmQueueTask()
	{
		float time = 0;
		while (true)
		{
			yield return CzfFixedUpdateManager.wait;
			time += CzfFixedUpdateManager.deltaTime;
			if (harmPos == null || !harmPos.gameObject.activeSelf)
			{
				break;
			}
			if (time >= GamePara.minDiffHpRate && harmQueue.Count > 0)
			{
				time = 0;
				float harm = harmQueue.Dequeue();
				harm = Mathf.CeilToInt(harm);
				// 2D units show a yellow number at the world position under the FightController
				// transform.
				if(!is3D)
				 CzfSingleton<HarmNumberManager>.current.ShowNums(harm.ToString(), FightController.current.transform, harmPos.position, NumColor.yellow);
				else
				{
					var canvas = FightController.current.beforeCanvas;
					var pos = TrasformTool.WorldPostionToCanvas(harmPos.position,canvas);
					// 3D units convert the position onto beforeCanvas. Damage shows in red, and
					// healing shows in green with its sign dropped.
					NumColor color = NumColor.red;
					if (harm < 0)
					{
						harm = -harm;
						color = NumColor.green;
					}
					CzfSingleton<HarmNumberManager>.current.ShowNums(harm.ToString(), canvas.transform, pos,color);
				}
			}
		}
	}
}
