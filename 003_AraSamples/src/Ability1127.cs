/*
 * Turns a skill servant into a vortex that captures arrows and weak servants. MyStart starts
 * MyAbility, which on each step routes captured arrows' flight through Fly so they spiral inward,
 * and destroys captured "wind" servants at or below the hp threshold. Execute captures arrows
 * below the durable threshold and servants below the hp threshold (or tagged WIS_HP), pulling
 * those servants in with ServantMove. Stronger servants are only shoved aside by IServantIgnore.
 * MyStop releases the arrows and makes captured servants fall away.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ability1127 : AbilityBase
{
	//箭矢速度 箭矢旋进速度 精灵速度 精灵旋进速度 精灵自转 耐久度 生命值
	float arrowSpeed;
	float arrowRevolution;

	float servantSpeed;
	float servantRevolution;
	float servantRotation;

	float durable;
	float hp;

	private SkillServant servant;
	private CzfCoroutine coroutine;
	/// <summary>
	/// Kept in step with servants: entry i is the pull coroutine of servants[i]. Execute adds to
	/// both lists together, and MyStop relies on this pairing.
	/// </summary>
	private List<CzfCoroutine> servantIntoCzfs = new List<CzfCoroutine>();
	private List<SkillArrow> arrows = new List<SkillArrow>();
	private List<SkillServant> servants = new List<SkillServant>();
	
	public Ability1127(){
	}
	
	public override void LoadConfig(Hashtable config){
		base.LoadConfig(config);
		string[] num = HashtableTool.GetVal<string>(config,"abilitynumber",null).Split('|');
		arrowSpeed = System.Convert.ToSingle(num[0]);
		arrowRevolution = System.Convert.ToSingle(num[1]);

		servantSpeed = System.Convert.ToSingle(num[3]);
		servantRevolution = System.Convert.ToSingle(num[4]);
		servantRotation = System.Convert.ToSingle(num[5]);

		durable = System.Convert.ToSingle(num[6]);
		hp = System.Convert.ToSingle(num[7]);
	}

	public override void MyStart(){
		base.MyStart();
		servantIntoCzfs.Clear();
		servants.Clear();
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
			// Each arrow is captured once, and arrows whose own durable value reaches the
			// threshold are left alone.
			if(!arrows.Contains(arrow) && HashtableTool.GetVal<float>(arrow.info,"durable",0) < durable){
				arrows.Add(arrow);
				//箭头不旋转
				if(arrow.GetComponentInChildren<SkillArrowRotate>() != null){
					arrow.GetComponentInChildren<SkillArrowRotate>().enabled = false;
				}
			}
		}else if(para.target is SkillServant){
			SkillServant servantE = (SkillServant)para.target;
			if(!servants.Contains(servantE)){
				// The lowercased tag filters out buff and debuff servants before any capture
				// check.
				string tag = HashtableTool.GetVal<string>(servantE.info,"tag",null).ToLower();
				if(tag.Contains("buff") || tag.Contains("debuff")){
					return;
				}
				//判断那血少抓那个
				if(HashtableTool.GetVal<int>(servantE.info,"hp",0) < hp || HashtableTool.GetVal<string>(servantE.info,"tag",null).Contains("WIS_HP")){
					//吸进去,记录箭矢,转一转
					servants.Add(servantE);
					CzfCoroutine a = MonoBehaviourTool.StartCzfTask(servantE,()=>ServantMove(servantE));
					servantE.AddAction(a);
					servantIntoCzfs.Add(a);
				}else{
					MonoBehaviourTool.StartCzfTask(servantE,IServantIgnore(servantE));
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
			if(arrow.GetComponentInChildren<SkillArrowRotate>() != null){
				arrow.GetComponentInChildren<SkillArrowRotate>().enabled = true;
			}
			arrow.OnFly -= Fly;
		}

		for(int i = 0;i < servants.Count;++i){
			SkillServant target = servants[i];
			// The pull coroutine is stopped on the servant and removed from its action list before
			// any fall starts.
			MonoBehaviourTool.StopCzfTask(target,servantIntoCzfs[i]);
			target.RemoveAction(servantIntoCzfs[i]);
			
			//不是能量球才会掉落
			if(target.GetComponent<EnergyBall>() == null)
				ServantNextMove(target);
		}
	}

	IEnumerator MyAbility(){
		while(true){
			yield return CzfFixedUpdateManager.wait;

			for(int i = 0;i < arrows.Count;++i){
				SkillArrow arrow = arrows[i];
				// Assigned on every step, so an arrow whose OnFly was replaced in the meantime
				// gets Fly back.
				arrow.OnFly = Fly;
			}

			for(int i = 0;i < servants.Count;++i){
				SkillServant target = servants[i];
				if(HashtableTool.GetVal<string>(target.info,"tag",null).Contains("wind")){
					// This local hp shadows the field, and this.hp is the configured threshold. A
					// wind servant at or below it is destroyed, and one exactly equal to it also
					// destroys this vortex servant.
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

	float Fly(SkillArrow arrow,float deltaTime){
		//旋转的方向速度
		arrow.nowSpeed = (servant.transform.position - arrow.transform.position).normalized * arrowSpeed;
		Vector3 from = arrow.transform.position;
		Vector3 to = (Vector3)arrow.nowSpeed * deltaTime + arrow.transform.position;
		//为了到达绕圈的效果让它动
		arrow.transform.position = to;
		//绕圈速度
		arrow.transform.RotateAround(servant.transform.position,Vector3.forward,arrowRevolution);
		//旋转后的差值去算方向
		Vector3 temp = arrow.transform.position - from;
		//自转
		arrow.transform.right = temp;

		// The returned length is the real displacement including the orbit, and the arrow has
		// already been turned to face along it.
		return temp.magnitude;
	}

	/// <summary>
	/// 获取箭矢中心点
	/// </summary>
	/// <returns>The arrow center.</returns>
	/// <param name="arrow">Arrow.</param>
	Vector3 GetArrowCenter(SkillArrow arrow){
		return arrow.myCollider.coll.bounds.center;
	}

	/// <summary>
	/// Returns a unit vector perpendicular to sourceVec, or zero for a zero input. Example: (2,4)
	/// gives (-2,1) before normalizing, and their dot product is 0. When x is 0 the result is
	/// (1,0).
	/// </summary>
	Vector2 GetVerticalVec(Vector2 sourceVec){
		Vector2 temp = Vector2.zero;
		if(sourceVec.x != 0){
			float x2 = 1.0f;
			float y2 = -sourceVec.y / sourceVec.x;
			temp = new Vector2(y2,x2);
		}else if(sourceVec.y != 0){
			float y2 = 1.0f;
			float x2 = -sourceVec.x / sourceVec.y;
			temp = new Vector2(y2,x2);
		}

		if(temp != Vector2.zero)
			return temp.normalized;
		return temp;
	}


	IEnumerator ServantMove(SkillServant target){
		// For as long as the tag contains "sportive", each step pulls the servant toward the
		// vortex at servantSpeed, orbits it by servantRevolution degrees and spins it by
		// servantRotation degrees.
		while(HashtableTool.GetVal<string>(target.info,"tag",null).Contains("sportive")){
			yield return CzfFixedUpdateManager.wait;

			Vector3 speed = (servant.transform.position - target.transform.position).normalized * servantSpeed;
			target.transform.position += speed * CzfFixedUpdateManager.deltaTime;
			//旋进
			target.transform.RotateAround(servant.transform.position,Vector3.forward,servantRevolution);
			//自转
			target.transform.Rotate(Vector3.forward * servantRotation);
		}
	}

	void ServantNextMove(SkillServant target){
		CzfCoroutine a = MonoBehaviourTool.StartCzfTask(target,()=>IServantNextMove(target));
		target.AddAction(a);
	}

	IEnumerator IServantNextMove(SkillServant target){
		float time = 0;
		float speed = 0;
		float v0 = 0.6f;
		// The per-step drop is 0.6 times the elapsed seconds and is not scaled by deltaTime, so
		// the fall speeds up; one second in, the servant moves 0.6 units each step. It is
		// destroyed after 10 seconds.
		while(time < 10){
			yield return CzfFixedUpdateManager.wait;
			time += CzfFixedUpdateManager.deltaTime;
			speed = v0 * time;
			target.transform.Translate(-Vector3.up * speed,Space.World);
		}

		target.MyDestroy(target.owner,true);
	}

	IEnumerator IServantIgnore(SkillServant target){
		float time = 0;
		Vector2 dic;
		// Shoves the servant at 10 units per second along +x for half a second, drifting down if
		// its owner is on the left and up otherwise.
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
