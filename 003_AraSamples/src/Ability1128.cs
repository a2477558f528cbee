/*
 * Lifts captured servants up and over a skill servant, then throws or drops them, while captured
 * arrows swing around it. Execute captures arrows below the durable threshold and "sportive"
 * servants below the hp threshold (or tagged WIS_HP), and DragMove drives each captured servant;
 * stronger ones are shoved aside. MyAbility keeps arrows flying through Fly until they leave the
 * servant's check range, and it destroys weak "wind" servants. When a servant rises above the
 * skill servant, or when MyStop runs, energy balls are thrown with their last velocity and other
 * servants fall through IServantNextMove.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ability1128 : AbilityBase
{
	float durable;
	float hp;

	private SkillServant servant;
	private CzfCoroutine coroutine;
	private List<SkillArrow> arrows = new List<SkillArrow>();
	/// <summary>
	/// servants, servantUpSpeeds, servantOutSpeeds and servantIntoCzfs are parallel lists. Execute
	/// appends to all four together and DragMove removes the same index from all four, so entry i
	/// belongs to servants[i].
	/// </summary>
	private List<SkillServant> servants = new List<SkillServant>();
	private List<float> servantUpSpeeds = new List<float>();
	private List<Vector2> servantOutSpeeds = new List<Vector2>();
	private List<CzfCoroutine> servantIntoCzfs = new List<CzfCoroutine>();
	
	public Ability1128(){
	}
	
	public override void LoadConfig(Hashtable config){
		base.LoadConfig(config);
		string[] num = HashtableTool.GetVal<string>(config,"abilitynumber",null).Split('|');
		durable = System.Convert.ToSingle(num[0]);
		hp = System.Convert.ToSingle(num[1]);
	}

	public override void MyStart(){
		base.MyStart();
		servantIntoCzfs.Clear();
		servants.Clear();
		servantUpSpeeds.Clear();
		servantOutSpeeds.Clear();
		servant = sa.GetComponentInParent<SkillServant>();
		if(servant == null || servant.owner == null){
			Debug.LogError("挂载错误");
			return;
		}

		arrows.Clear();

		MonoBehaviourTool.StopCzfTask(servant,coroutine);
		coroutine = MonoBehaviourTool.StartCzfTask(servant,MyAbility());
	}

	public override void Execute(TAEventPara para){
		base.Execute(para);
		if(para.target is SkillArrow){
			SkillArrow arrow = (SkillArrow)para.target;
			if(!arrows.Contains(arrow) && HashtableTool.GetVal<float>(arrow.info,"durable",0) < durable){
				arrows.Add(arrow);
			}
		}else if(para.target is SkillServant){
			SkillServant servantE = (SkillServant)para.target;
			if(!servants.Contains(servantE) && HashtableTool.GetVal<string>(servantE.info,"tag",null).Contains("sportive")){
				//判断那血少抓那个
				if(HashtableTool.GetVal<int>(servantE.info,"hp",0) < hp || HashtableTool.GetVal<string>(servantE.info,"tag",null).Contains("WIS_HP")){
					//吸进去,记录箭矢,转一转
					servants.Add(servantE);
					Debug.Log("浣熊");
					CzfCoroutine a = MonoBehaviourTool.StartCzfTask(servantE,()=>DragMove(servantE));
					servantE.AddAction(a);
					servantIntoCzfs.Add(a);
					servantUpSpeeds.Add(0);	//初始上线速度
					servantOutSpeeds.Add(Vector2.zero);
					Debug.Log(HashtableTool.GetVal<int>(servantE.info,"hp",0) + "低血量");
				}else{
					MonoBehaviourTool.StartCzfTask(servantE,IServantIgnore(servantE));
					Debug.Log(HashtableTool.GetVal<int>(servantE.info,"hp",0) + "高血量");
				}
			}
		}
	}

	public override void MyStop(){
		base.MyStop();
		
		if(servant != null){
			MonoBehaviourTool.StopCzfTask(servant,coroutine);
		}
		
		foreach(SkillArrow arrow in arrows){
			arrow.OnFly -= Fly;
		}
		
		for(int i = 0;i < servants.Count;++i){
			SkillServant target = servants[i];
			Vector3 out_speed = servantOutSpeeds[i];
			MonoBehaviourTool.StopCzfTask(target,servantIntoCzfs[i]);
			target.RemoveAction(servantIntoCzfs[i]);
			
			if(target.GetComponent<EnergyBall>() != null)
				ThrowSkillServant(target,out_speed);
			else
				ServantNextMove(target);
		}
	}

	IEnumerator MyAbility(){
		while(true){
			yield return CzfFixedUpdateManager.wait;
			
			for(int i = 0;i < arrows.Count;++i){
				SkillArrow arrow = arrows[i];

				if(arrow == null){
					continue;
				}

				// An arrow that leaves the servant's range is released and dropped from the list,
				// and RemoveAt(i--) keeps the loop from skipping the next arrow.
				if(!servant.CheckInRange(arrow)){
					arrow.OnFly -= Fly;
					arrows.RemoveAt(i--);
					servant.RemoveCheck(arrow);
					continue;
				}else{
					arrow.OnFly = Fly;
				}
			}
			
			for(int i = 0;i < servants.Count;++i){
				SkillServant target = servants[i];
				if(HashtableTool.GetVal<string>(target.info,"tag",null).Contains("wind")){
					float hp = HashtableTool.GetVal<float>(target.info,"hp",0);
					if(hp <= this.hp){
						target.MyDestroy(target.owner,true);
					}

					if(hp == this.hp){
						servant.MyDestroy(servant.owner,true);
					}
				}
			}
		}
	}

	IEnumerator DragMove(SkillServant target){
		while(HashtableTool.GetVal<string>(target.info,"tag",null).Contains("sportive")){
			yield return CzfFixedUpdateManager.wait;
			
			int index = servants.IndexOf(target);
			Vector3 direc = servant.transform.position - target.transform.position;
			// Zeroing y makes the pull purely horizontal, so the climb comes from upSpeed alone.
			direc.y = 0;

			Vector3 speed = Vector3.zero;
			float upSpeed = servantUpSpeeds[index];

			// upSpeed grows by 1.5 per second, so after one second the target climbs at about 1.5
			// units per second. Within 0.2 units horizontally, speed stays zero and the target
			// stops rising too.
			upSpeed += 1.5f * CzfFixedUpdateManager.deltaTime;
			servantUpSpeeds[index] = upSpeed;

			if(direc.magnitude > 0.2f){
				speed = direc.normalized * 2f + Vector3.up * upSpeed;
			}
			Vector3 oldPos = target.transform.position;
			Vector3 pos = speed * CzfFixedUpdateManager.deltaTime + target.transform.position;
			target.transform.position = pos;
			target.transform.RotateAround(servant.transform.position,Vector3.up,20);

			// Example: a step displacement of (0.04, 0.02) at deltaTime 0.02 records an out speed
			// of (2, 1) once stored in the Vector2 list. MyStop and the end of this coroutine use
			// that value as the throw velocity.
			Vector3 throwOutSpeed = target.transform.position - oldPos;
			bool isRight = target.transform.right.x > 0;
			throwOutSpeed = VectorTool.SetZ(throwOutSpeed,servant.transform.position.z) / CzfFixedUpdateManager.deltaTime;
			// The rotation is reset to upright, then turned 180 degrees about the vertical axis if
			// the target faced left before the orbit, so its facing is kept.
			target.transform.rotation = QuaternionTool.SetZ(Quaternion.identity,0);
			if(!isRight){
				target.transform.RotateAround(target.transform.position,Vector3.up,180f);
			}
			servantOutSpeeds[index] = throwOutSpeed; 


			// The drag ends once the bottom of the target's collider is above the top of the
			// servant's collider, or when the target loses its sportive tag.
			if(target.myCollider.coll.bounds.min.y > servant.myCollider.coll.bounds.max.y){
				break;
			}
		}
		
		int index1 = servants.IndexOf(target);
		MonoBehaviourTool.StopCzfTask(target,servantIntoCzfs[index1]);
		target.RemoveAction(servantIntoCzfs[index1]);
		servantIntoCzfs.RemoveAt(index1);
		servants.Remove(target);
		servant.RemoveCheck(target);

		servantUpSpeeds.RemoveAt(index1);
		Vector3 out_speed = servantOutSpeeds[index1];
		servantOutSpeeds.RemoveAt(index1);

		if(target.GetComponent<EnergyBall>() != null)
			ThrowSkillServant(target,out_speed);
		else
			//不是能量球才会掉落
			ServantNextMove(target);
	}

	float Fly(SkillArrow arrow,float deltaTime){
		// Arrows move at a fixed (1,3) per second, then orbit the servant by -40 degrees and spin
		// by -2 degrees about the vertical axis each step. The returned distance counts only the
		// straight move, about 3.16 times deltaTime.
		arrow.nowSpeed = new Vector2(1,3);
		Vector3 pos = (Vector3)arrow.nowSpeed * deltaTime + arrow.transform.position;
		arrow.transform.position = pos;
		arrow.transform.RotateAround(servant.transform.position,Vector3.up,-40);
		arrow.transform.Rotate(Vector3.up * -2f);

		return arrow.nowSpeed.magnitude * deltaTime;
	}

	void ThrowSkillServant(SkillServant skillServant,Vector2 speed){
		// Nothing is thrown for a missing, destroyed or frozen servant, or for one without the
		// sportive tag.
		if(skillServant == null || !skillServant.gameObject || skillServant.isDestory || skillServant.status.IsFrozen())return;

		if(HashtableTool.GetVal<string>(skillServant.info,"tag",null).Contains("sportive")){
			CzfCoroutine a = MonoBehaviourTool.StartCzfTask(skillServant,()=>IThrowSkillServant(skillServant,speed * 1.5f));
			skillServant.AddAction(a);
		}
	}

	IEnumerator IThrowSkillServant(SkillServant skillServant,Vector2 speed){
		float time = 0;
		while(time < 0.5f){
			yield return CzfFixedUpdateManager.wait;
			time += CzfFixedUpdateManager.deltaTime;
			// Speed loses a tenth each step before moving. Example: an out speed of (4,0) is
			// thrown at (6,0), and the first step moves at (5.4,0) per second.
			speed *= 0.9f;
			skillServant.transform.position += (Vector3)speed * CzfFixedUpdateManager.deltaTime;
		}
	}

	void ServantNextMove(SkillServant target){
		CzfCoroutine a = MonoBehaviourTool.StartCzfTask(target,()=>IServantNextMove(target));
		Debug.Log(33);
		target.AddAction(a);
	}
	
	IEnumerator IServantNextMove(SkillServant target){
		float time = 0;
		Vector2 trueSpeed = Vector2.zero;
		Vector2 oldSpeed;
		Vector2 nowSpeed;
		// The fall direction follows this skill servant's owner, not the target's owner.
		if(!servant.owner.left){
			oldSpeed = new Vector2(-1,2);
			nowSpeed = new Vector2(-2.5f,-5);
		}else{
			oldSpeed = new Vector2(1,2);
			nowSpeed = new Vector2(2.5f,-5);
		}

		Debug.Log("准备下落");

		while(time < 8){
			yield return CzfFixedUpdateManager.wait;
			time += CzfFixedUpdateManager.deltaTime;
			// For the first second the velocity turns from (±1,2) toward (±2.5,-5). After that, 1
			// is subtracted from its y on every step, so the fall quickens until the target is
			// destroyed at 8 seconds.
			if(time < 1f){
				trueSpeed = Vector3.Slerp(oldSpeed,nowSpeed,time);
			}else if(time > 1){
				trueSpeed += new Vector2(0,-1);
			}

			target.transform.Translate(trueSpeed * CzfFixedUpdateManager.deltaTime,Space.World);
		}
		
		target.MyDestroy(target.owner,true);
	}

	IEnumerator IServantIgnore(SkillServant target){
		float time = 0;
		Vector2 dic;
		if(target.owner.left){
			dic = new Vector2(10,-1);
		}else{
			dic = new Vector2(10,1);
		}
		while(time < 0.5f){
			yield return CzfFixedUpdateManager.wait;
			time += CzfFixedUpdateManager.deltaTime;
			target.transform.Translate(dic * CzfFixedUpdateManager.deltaTime,Space.World);
		}
	}
}
