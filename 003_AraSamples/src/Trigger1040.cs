/*
 * Reacts to collisions reported by the enclosing SkillCreated, starting a task for each one. The
 * task sorts the hit object into a string code by its kind and by its team compared with the skill
 * owner's. It drops the hit unless that code is among the configured targets, then waits the
 * interval counting only unfrozen ticks. It can also append the collider to a shared list before
 * raising Trigger or TriggerGroup for the object chosen by target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 碰撞触发器：按碰撞对象的类型筛选后触发效果
/// id:1040
/// </summary>
public class Trigger1040 : TriggerBase {

	private string[] sTargets;// 目标选择(逗号分隔)
	private float interval;//生成效果时间间隔
	public bool isHarm;//true收到伤害才触发false收到子弹的判定就触发
	public SkillCreated sc;
	private bool recordData;//如果该效果的GameObject被销毁，主动记录该特效碰撞到了哪些内容（为了后续结算）
	private string recordStrKey;//该效果生命周期的时候唯一key值

	public Trigger1040() {

	}


	public override void LoadConfig(Hashtable config) {
		base.LoadConfig(config);
		//配置格式: 目标类型(逗号分隔)|间隔|isHarm|是否记录|记录key
		string[] _strs = HashtableTool.GetVal<string>(config, "triggernumber",null).Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);

		// The chained calls fill the fields in the order of the format above. For example,
		// "1,7|0.5|false" yields targets {"1","7"}, interval 0.5 and isHarm false, and the
		// remaining fields take the values passed here.
		_strs.GetNextElement(out string _str0, string.Empty, _sTargets => {
			sTargets = _sTargets.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
		}).GetNextElement(out interval, 0f).GetNextElement(out isHarm, true).GetNextElement(out recordData, false).GetNextElement(out recordStrKey, null);
		// Dictionary.Add throws on an existing key, so only the first instance using a key creates
		// its list; later instances with that key append to the same list.
		if (recordData && recordStrKey != null &&  !tempDatas.ContainsKey(recordStrKey)) {
			tempDatas.Add(recordStrKey, new List<MyCollider2D>());
		}
	}

	public override void MyStart() {
		base.MyStart();
		// Only a SkillCreated parent provides the collision event. Without one nothing is
		// subscribed, and the SkillAffixManager lookup only decides whether to log.
		sc = sa.GetComponentInParent<SkillCreated>();
		if (sc != null) {
			sc.OnTrigger += MyTrigger;
		}else {
			SkillAffixManager saManager = sa.GetComponentInParent<SkillAffixManager>();
			if (saManager == null) {
				Debug.LogError("Trigger1040 只能挂载在单位上:"+ TrasformTool.GetPath(sa.transform));
			}
		}
	}

	public override void MyStop() {
		base.MyStop();
		if (sc != null) {
			sc.OnTrigger -= MyTrigger;
		}
	}

	private void MyTrigger(MyCollider2D collider) {
		if (sc != null) {
			// A separate task per collision lets several hits wait out their intervals at the same
			// time.
			sc.StartCzfTask(MyTriggerTask(sc, collider, interval));
		}
	}

	private IEnumerator MyTriggerTask(SkillCreated skillCreated, MyCollider2D collider, float time) {
		//有些效果会跳过碰撞直接赋予目标效果，此时collider为空，要排除掉
		if (collider == null) {
			yield break;
		}

		// "-1" marks an unclassified hit, which ends the task before the target check.
		string thisType = "-1";
		HarmAble harmAble = collider.GetComponent<HarmAble>();
		if (harmAble != null) {
			if(harmAble.owner is RoleController) {
				RoleController role = harmAble.owner as RoleController;
				if(role.team == skillCreated.owner.team) {
					thisType = "7";
				}else {
					thisType = "1";
				}
			}else if (harmAble.owner is SkillServant) {
				SkillServant servant = harmAble.owner as SkillServant;
				// Non-stage servants are split by their owner's team; an ownerless one gets a code
				// only if the collider carries an EnergyBall.
				if(servant.type != (int)DefineManager.SkillServantType.STAGE) {
					if(servant.owner !=null) {
						if (servant.owner.team == skillCreated.owner.team) {
							thisType = "11";
						} else {
							thisType = "5";
						}
					}else {
						if (collider.GetComponent<EnergyBall>() != null) {
							thisType = "13";
						}
					}
				}else {//是踏板
					// Stages are coded by whether they can be stood on, which team owns them, and
					// whether they are in that team's stageBases list.
					if(collider.GetComponent<Stage>() != null) {
						Stage stage = collider.GetComponent<Stage>();
						if (stage.canStand) {
							if(stage.servant.team != skillCreated.team) {
								if (stage.servant.team.stageBases.Contains(stage)) {//敌方基底
									thisType = "3";
								}else {
									thisType = "2";
								}
							}else {
								if (stage.servant.team.stageBases.Contains(stage)) {//同方基底
									thisType = "9";
								} else {
									thisType = "8";
								}
							}
						}else {
							if(stage.servant.team != skillCreated.team) {
								thisType = "4";
							}else {
								thisType = "10";
							}
						}
					}
				}
			}
		}else {
			// Without a HarmAble, arrows are coded by their owner's team, and the two floor layers
			// reuse codes 3 and 9, swapped by whether the owner is on the left.
			if (collider.GetComponent<SkillArrow>()) {
				SkillArrow skillArrow = collider.GetComponent<SkillArrow>();
				if (skillArrow.owner != null) {
					if(skillArrow.owner.team == skillCreated.owner.team) {
						thisType = "12";
					}else {
						thisType = "6";
					}
				}
			}else if (collider.gameObject.layer == LayerMask.NameToLayer("LeftFloor")) {
				if (skillCreated.owner.left) {
					thisType = "3";
				} else {
					thisType = "9";
				}
			}else if (collider.gameObject.layer == LayerMask.NameToLayer("RightFloor")) {
				if (skillCreated.owner.left) {
					thisType = "9";
				} else {
					thisType = "3";
				}
			}else if (isHarm == false){//碰撞到别人的东西也触发效果
				SkillServant servant = collider.gameObject.GetComponent<SkillServant>();
				if(servant != null) {
					if (servant.owner.team == skillCreated.owner.team) {
						thisType = "11";
					} else {
						thisType = "5";
					}
				}
			}
		}
		
		if (thisType.Equals("-1")) {
			yield break;
		}
		bool hasSTarget = false;
		// Matching is by exact string; for example, targets {"1","7"} accept "7" but end the task
		// on "5".
		foreach (string eachTarget in sTargets) {
			if (eachTarget.Equals(thisType)) {
				hasSTarget = true;
				break;
			}
		}
		if (!hasSTarget) {
			yield break;
		}

		// Only unfrozen ticks count, and the <= test waits until the total passes time: 0.1 with
		// 0.02 ticks takes about six ticks. A zero or negative interval skips the wait.
		if (time > 0) {
			float time0 = 0;
			while (time0 <= time) {
				yield return CzfFixedUpdateManager.wait;
				if (!skillCreated.status.IsFrozen()) {
					time0 += CzfFixedUpdateManager.deltaTime;
				}
			}
		}
		
		// Recording happens after the wait, and only for hits that passed the target filter.
		if (recordData && recordStrKey != null) {
			List<MyCollider2D> records = tempDatas[recordStrKey];
			records.Add(collider);
		}
		
		switch (target) {
			case 0://技能自身
				Trigger(new TAEventPara(skillCreated, skillCreated.charge, skillCreated.skillId, skillCreated.owner));
				break;
			case 1://技能对象
				// With isHarm on, the HarmAble is passed instead of the raw collider whenever one
				// was found.
				if (isHarm && harmAble != null) {
					Trigger(new TAEventPara(harmAble, skillCreated.charge, skillCreated.skillId, skillCreated.owner));
				}else {
					Trigger(new TAEventPara(collider, skillCreated.charge, skillCreated.skillId, skillCreated.owner));
				}
				break;
			case 2://使用者
				Trigger(new TAEventPara(skillCreated.owner, skillCreated.charge, skillCreated.skillId, skillCreated.owner));
				break;
			case 3://对方英雄
				Trigger(new TAEventPara(skillCreated.owner.team.otherTeam.GetRole(), skillCreated.charge, skillCreated.skillId, skillCreated.owner));
				break;
			case 4://对方所有
				TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(skillCreated.owner.team.otherTeam.GetAllRole().ToArray()), skillCreated.charge, skillCreated.skillId, skillCreated.owner));
				break;
			case 5://己方所有
				RoleController rc = skillCreated.owner;
				TriggerGroup(TAEventPara.GetList(new List<MonoBehaviour>(rc.team.GetAllRole().ToArray()), skillCreated.charge, skillCreated.skillId, rc));
				break;
			case 6://距离最近的敌方
				RoleController rc1 = skillCreated.owner;
				if (rc1.lastAutoTarget) {
					Trigger(new TAEventPara(rc1.team.otherTeam.GetRole(), skillCreated.charge, skillCreated.skillId, rc1));
				}else {
					Trigger(new TAEventPara(rc1.team.otherTeam.GetNearTarget(rc1.transform.position, 4), skillCreated.charge, skillCreated.skillId, rc1));
				}
				break;
			case 7://我方基底
				Trigger(new TAEventPara(skillCreated.owner.team.stageBase, skillCreated.charge, skillCreated.skillId, skillCreated.owner));
				break;
			case 8://敌方基底
				Trigger(new TAEventPara(skillCreated.owner.team.otherTeam.stageBase, skillCreated.charge, skillCreated.skillId, skillCreated.owner));
				break;
			default:
				Debug.LogError("未定义的target:" + target);
				break;
		}

	}

	public static Dictionary<string, List<MyCollider2D>> tempDatas = new Dictionary<string, List<MyCollider2D>>();
}
