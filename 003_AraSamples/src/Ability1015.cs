/*
 * Drains a fraction of a target role's energy and gives the same amount to the owner of the
 * enclosing SkillCreated. The drained amount is shown as a gray number over the target.
 */
using System;
using System.Collections;
using UnityEngine;
/// <summary>
/// 吸能量
/// </summary>
public class Ability1015 : AbilityBase {
    /// <summary>
    /// 当前能量
    /// </summary>
    public float rate;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        rate = Convert.ToSingle(arr[0]);
    }

    public override void Execute(TAEventPara para) {
        base.Execute(para);

        // The holder must be a SkillCreated, because its owner is the one who receives the energy.
        SkillCreated sc = sa.GetComponentInParent<SkillCreated>();

        if (sc == null) {
            Debug.LogError("只能挂载在单位上");
            return;
        }

        if (para.target is RoleController) {
            RoleController role = (RoleController)para.target;
            // The amount is rounded up; for example, energy 37 at rate 0.1 gives 3.7, then 4.
            float energy = Mathf.Ceil(role.energy * rate);

            FightController.current.ChangeEnergy(role, -energy);
            Canvas canvas = FightController.current.beforeCanvas;
            // The target's hit position is converted into coordinates on the canvas where the
            // number is drawn.
            Vector3 pos = TrasformTool.WorldPostionToCanvas(role.harmAble.harmPos.position, canvas);
            NumColor color = NumColor.gray;

            HarmNumberManager.current.ShowNums(energy.ToString(), canvas.transform, pos, NumColor.gray);

            // The same rounded amount that was taken from the target is added to the owner.
            FightController.current.ChangeEnergy(sc.owner, energy);
        }
        else {
            Debug.LogError("目标错误");
        }
    }
}
