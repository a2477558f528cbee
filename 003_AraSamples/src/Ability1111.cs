/*
 * Replaces an arrow's flight with a gravity arc from its owner's lastArrowPos to its target.
 * Execute works out the flight time and the launch velocity, then hooks Fly0 into arrow.OnFly.
 * Fly0 then moves the arrow one fixed step per call. MyStop clears OnFly.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 箭矢轨迹改变
/// </summary>
public class Ability1111 : AbilityBase {
    new float time;
    public float shotSpeed = 10;
    public float G = -10;
    
    int changeTarPos;
    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] nums = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        shotSpeed = System.Convert.ToSingle(nums[0]);
        G = System.Convert.ToSingle(nums[1]);
        // If the optional third number is missing, the target-adjust mode is on.
        changeTarPos = 1;
        if (nums.Length>2)
        {
            changeTarPos = System.Convert.ToInt32(nums[2]);
        }
        
    }

    Vector3 startPoint;
    Vector3 targetPoint;
    Vector3 speed;
    Vector3 gravity;
    SkillArrow arrow;

    float dTime;

    public override void Execute(TAEventPara para) {
        base.Execute(para);
        if (para.target is SkillArrow) {
            arrow = para.target as SkillArrow;
        }
        else {
            throw new System.Exception("只能挂载到箭矢上面");
        }
        if (arrow.OnFly != null) {
            Debug.LogError("箭矢上重复绑定改变轨迹效果!!!");
        }
        dTime = 0;
        startPoint = arrow.owner.lastArrowPos;
        targetPoint = arrow.target;

        if (changeTarPos==1)
        {
            //如果目的地太靠近时，更改目的地来规避路线过短的问题
            if (Mathf.Abs(targetPoint.x - startPoint.x) < 5)
            {
                Debug.Log("targetPoint"+ targetPoint);
                Debug.Log("目标太近");
                // A target less than 5 units away horizontally is moved to exactly 5 units ahead,
                // in the direction given by the owner's team side.
                if (arrow.owner.team.left)
                {
                    targetPoint.x = startPoint.x + 5;
                }
                else
                {
                    targetPoint.x = startPoint.x - 5;
                }
            }
        }
        if (changeTarPos==1)
        {
            // The adjusted point is written back to the owner, and other abilities here read
            // lastTarget from it.
            arrow.owner.lastTarget = targetPoint;
        }
        
        // The flight time is the straight-line distance divided by shotSpeed. For example, 10
        // units at a speed of 10 gives 1 second.
        time = (Vector3.Distance(startPoint, targetPoint) ) / shotSpeed;
        gravity = Vector3.zero;

        // Removing the handler before adding it keeps Fly0 subscribed only once, even if Execute
        // runs again.
        arrow.OnFly -= Fly0;
        arrow.OnFly += Fly0;
        // The vertical launch speed is dy / t - ½ G t, so that the arc under acceleration G
        // reaches the target at time t. For example, G = -10, t = 1 and dy = 0 give a vy of 5.
        speed = new Vector2((targetPoint.x - startPoint.x) / time,
            (targetPoint.y - startPoint.y) / time - 0.5f * G* time);
    }

    float Fly0(SkillArrow arrow, float deltaTime) {

        // Gravity adds G times the elapsed flight time to the constant launch speed. It uses the
        // global fixed step, not the deltaTime parameter.
        gravity.y = G * (dTime += CzfFixedUpdateManager.deltaTime);
        var velocity =  arrow.transform.position+ (speed + gravity) *CzfFixedUpdateManager.deltaTime;
        
        // direction points from the new position back to the old one, which is why the facing uses
        // its negation.
        var direction =arrow.transform.position -velocity;

        arrow.transform.position = velocity;
        arrow.transform.right = -direction;
        arrow.nowSpeed = direction;
        // Returns the distance moved in this step.
        return direction.magnitude;
    }

    /// <summary>
    /// 脚本被删除时
    /// </summary>
    public override void MyStop() {
        arrow.OnFly = null;
    }
}
