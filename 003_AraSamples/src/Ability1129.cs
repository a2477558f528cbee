/*
 * Lifts a role above a skill servant and keeps it frozen until it passes the outer edge of its
 * team's floor. Execute relies on MyStart having found the servant. It releases any earlier role,
 * then restarts MyAbility, which places the role, and StopCo, which watches for the edge. MyStop
 * stops both and lifts the freeze.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Ability1129 : AbilityBase
{
	private SkillServant servant;
	private RoleController role;
	private CzfCoroutine coroutine;
	private CzfCoroutine stopCoroutine;
	private bool isFrozen;
	private Stage down;

	public Ability1129(){
		
	}

	public override void MyStart(){
		base.MyStart();
		servant = sa.GetComponentInParent<SkillServant>();
		if(servant == null || servant.owner == null){
			Debug.LogError("挂载错误");
			return;
		}

	}

	public override void Execute(TAEventPara para){
		base.Execute(para);
		if(para.target is RoleController){
			if(role != null && isFrozen){
				role.status.frozen.Remove(true);
				isFrozen = false;
			}
			role = (RoleController)para.target;
			MonoBehaviourTool.StopCzfTask(servant,coroutine);
			coroutine = MonoBehaviourTool.StartCzfTask(servant,MyAbility());
			MonoBehaviourTool.StopCzfTask(servant,stopCoroutine);
			stopCoroutine = MonoBehaviourTool.StartCzfTask(servant,StopCo(role));
			if(role.team.left){
				down = FightMap.current.leftDown;
			}else{
				down = FightMap.current.rightDown;
			}
		}
	}

	public override void MyStop(){
		base.MyStop();
		
		if(servant != null){
			MonoBehaviourTool.StopCzfTask(servant,coroutine);
			MonoBehaviourTool.StopCzfTask(servant,stopCoroutine);
			if(role != null && isFrozen){
				role.status.frozen.Remove(true);
				isFrozen = false;
			}
		}
	}

	IEnumerator MyAbility(){
		bool isControl = true;
		// The offset grows by 0.1 before each use, so the role sits 0.4 above the servant on the
		// first step and 0.5 on the next. It is placed relative to the servant each step rather
		// than moving on its own.
		Vector3 speed = new Vector3(0,0.3f,0);
		while(true){
			yield return CzfFixedUpdateManager.wait;
			speed += new Vector3(0,0.1f,0);
			Vector3 pos = speed + servant.transform.position;
			role.transform.position = pos;
			if(isControl){
				//锁扫把柄
				role.status.frozen.Add(true);
				// isFrozen pairs the single Add with one Remove, whichever of StopCo, Execute or
				// MyStop runs first.
				isFrozen = true;
				isControl = false;
			}
		}
	}

	//到地板就停止
	IEnumerator StopCo(RoleController role){
		while(true){
			yield return CzfFixedUpdateManager.wait;
			// Right-team roles stop past the floor's max x, and left-team roles stop past its min
			// x. The check runs after a yield, so down is already set even though Execute assigns
			// it after starting this coroutine.
			if(!role.team.left){
				if(role.transform.position.x > down.myCollider.bounds.max.x){
					MonoBehaviourTool.StopCzfTask(servant,coroutine);
					if(isFrozen){
						role.status.frozen.Remove(true);
						isFrozen = false;
					}
					yield break;
				}
			}else{
				if(role.transform.position.x < down.myCollider.bounds.min.x){
					MonoBehaviourTool.StopCzfTask(servant,coroutine);
					if(isFrozen){
						role.status.frozen.Remove(true);
						isFrozen = false;
					}
					yield break;
				}
			}
		}
	}
}
