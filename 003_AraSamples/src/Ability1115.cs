/*
 * Takes over an arrow's flight through OnFly. Each step, Fly0 turns the arrow part of the way
 * toward -90° about z, which points its local x-axis down. It then moves the arrow forward along
 * that axis by moveSpeed per second. MyStop clears the hook.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 箭矢操控
/// </summary>
public class Ability1115 : AbilityBase
{
    public float moveSpeed;
    public float rotateSpeed;

    

    SkillArrow arrow;
    private Vector3 beforePos;
    public override void LoadConfig(Hashtable config)
    {
        base.LoadConfig(config);
        string[] nums = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        moveSpeed = System.Convert.ToSingle(nums[0]);
        rotateSpeed = System.Convert.ToSingle(nums[1]);
    }

    public override void Execute(TAEventPara para)
    {
        base.Execute(para);
        if (para.target is SkillArrow)
        {
            arrow = para.target as SkillArrow;
        }
        else
        {
            throw new System.Exception("只能挂载到箭矢上面");
        }

        if (arrow.OnFly != null)
        {
            Debug.LogError("箭矢上重复绑定改变轨迹效果!!!");
        }

        arrow.OnFly -= Fly0;
        arrow.OnFly += Fly0;
    }

    float Fly0(SkillArrow arrow, float deltaTime)
    {
        beforePos = arrow.transform.position;
        // The Lerp fraction per step is deltaTime × rotateSpeed. For example, 0.02 × 5 closes 10%
        // of the remaining angle each step, so the turn slows as it nears straight down.
        arrow.transform.rotation =
            Quaternion.Lerp(arrow.transform.rotation, Quaternion.Euler(new Vector3(0, 0, -90)),
                CzfFixedUpdateManager.deltaTime* rotateSpeed);
        arrow.transform.Translate(new Vector3(1,0,0)*CzfFixedUpdateManager.deltaTime*moveSpeed,Space.Self);

        // Returns the distance moved in this step, measured from the position saved before the
        // turn.
        return (arrow.transform.position - beforePos).magnitude;
    }


    /// <summary>
    /// 脚本被删除时
    /// </summary>
    public override void MyStop()
    {
        arrow.OnFly = null;

    }
}
