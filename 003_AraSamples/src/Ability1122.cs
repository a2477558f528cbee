/*
 * Loads count, servantId and time from the '|'-separated config. Execute looks up the target's
 * parent chain for a RoleController, falls back to a SkillCreated, and logs when neither is found.
 * Awake keeps the static current pointing at the most recently awakened instance.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class Ability1122 : AbilityBase {
    public static Ability1122 current;
    public int count;
    public string servantId;

   public float time;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);

        string[] nums = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        count = System.Convert.ToInt32(nums[0]);
        servantId = System.Convert.ToString(nums[1]);
        time = System.Convert.ToSingle(nums[2]);
    }

    private void Awake() {
        current = this;
    }
    public override void Execute(TAEventPara para) {
        base.Execute(para);
        MonoBehaviour tar = para.target.GetComponentInParent<RoleController>();
        if (tar == null) {
            tar = para.target.GetComponentInParent<SkillCreated>();
        }

        if (tar == null) {
            Debug.Log("错误的目标");
        }

        if (servantId != null && servantId != string.Empty) {
        }
    }

    
}
