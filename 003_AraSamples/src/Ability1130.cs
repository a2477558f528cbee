/*
 * Replaces a target arrow's flight with MyFly, which pushes the arrow along +x at speed units per
 * second and reports the distance moved. A flight that is already bound gets an error log and is
 * then overwritten.
 */
using UnityEngine;
using System.Collections;

public class Ability1130 : AbilityBase
{
	float speed;
	SkillArrow arrow;

	public Ability1130()
	{

	}

	public override void LoadConfig(Hashtable config)
	{
		base.LoadConfig(config);
		string[] num = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
		speed = System.Convert.ToSingle(num[0]);
	}

	public override void Execute(TAEventPara para)
	{
		base.Execute(para);

		if(para.target is SkillArrow){
			arrow = (SkillArrow)para.target;
			if(arrow.OnFly != null){
				Debug.LogError("箭矢上重复绑定改变轨迹效果!!!");
			}
			arrow.OnFly = MyFly;
		}else{
			Debug.LogError("目标不是箭矢");
		}
	}

	private float MyFly(SkillArrow arrow,float deltaTime){
		// Uses CzfFixedUpdateManager.deltaTime, not the value passed in. Example: speed 5 at 0.02
		// gives 0.1 units per step.
		float f = speed * CzfFixedUpdateManager.deltaTime;
		Vector3 t = arrow.transform.position + new Vector3(f,0,0);
		arrow.transform.position = t;
		return f;
	}
}
