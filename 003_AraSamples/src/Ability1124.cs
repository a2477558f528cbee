/*
 * Moves a skill servant toward its owning role's latest aim point at a fixed speed on every step
 * of the AutoAim loop. Execute subscribes to the role's OnAim event, which keeps aimPos current,
 * and restarts AutoAim. MyStop unsubscribes and stops that loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ability1124 : AbilityBase
{
	private SkillServant servant;
	private RoleController role;
	private float speed;
	private Vector2 aimPos;
	private CzfCoroutine coroutine;

	public Ability1124(){
	}

	public override void LoadConfig(Hashtable config){
		base.LoadConfig(config);
		string[] num = HashtableTool.GetVal(config,"abilitynumber",(string)null).Split('|');
		speed = System.Convert.ToSingle(num[0]);
	}

	public override void Execute(TAEventPara para){
		base.Execute(para);
		servant = sa.GetComponentInParent<SkillServant>();
		if(servant == null){
			Debug.LogError("挂载错误");
			return;
		}

		role = servant.owner;
		// Removing the handler before adding it keeps a single subscription when Execute runs
		// again for the same role.
		role.OnAim -= OnAim;
		role.OnAim += OnAim;

		// The servant's own position gives a zero direction, so the servant stays put until the
		// first OnAim call.
		aimPos = servant.transform.position;

		MonoBehaviourTool.StopCzfTask(servant,coroutine);
		coroutine = MonoBehaviourTool.StartCzfTask(servant,AutoAim());
	}

	void OnAim(Vector2 pos){
		if(aimPos != pos){
			aimPos = pos;
		}
	}

	public override void MyStop(){
		base.MyStop();
		if(role != null){
			role.OnAim -= OnAim;
		}
		MonoBehaviourTool.StopCzfTask(servant,coroutine);
	}

	IEnumerator AutoAim(){
		while(true){
			yield return CzfFixedUpdateManager.wait;
			servant.transform.Translate((aimPos - (Vector2)servant.transform.position).normalized * speed * CzfFixedUpdateManager.deltaTime,Space.World);
		}
	}
}
