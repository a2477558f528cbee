/*
 * Over turn rounds, spawns count pairs of servants mirrored around the target's starting point.
 * There is a timeInterval wait after each pair and a turnInterval wait after each round. Execute
 * records the start point once and runs Born on the target. The servants are attributed to
 * para.fromRole.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 红蓝双召唤物
/// </summary>
public class Ability1117 : AbilityBase {
    public float pos;
    public string createid;
    public int count;
    /// <summary>
    /// 分身宽度 xoffset
    /// </summary>
    public float width;
    /// <summary>
    /// 召唤频率
    /// </summary>
    public float timeInterval;
    /// <summary>
    /// 召唤轮数
    /// </summary>
    public int turn;
    /// <summary>
    /// 一轮间隔时间
    /// </summary>
    public float turnInterval;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] nums = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        // The config holds seven '|'-separated fields: pos, count, createid, width, timeInterval,
        // turn and turnInterval.
        pos = System.Convert.ToSingle(nums[0]);
        count = System.Convert.ToInt32(nums[1]);
        createid = nums[2];

        width = System.Convert.ToSingle(nums[3]);
        timeInterval = System.Convert.ToSingle(nums[4]);
        turn = System.Convert.ToInt32(nums[5]);
        turnInterval = System.Convert.ToSingle(nums[6]);
    }

    RoleController tampTarget;
    float startPosX;
    float startPosY;
    public override void Execute(TAEventPara para) {
        base.Execute(para);

        if (para.target == null) {
            throw new System.Exception(" para.target==null ");
        }
        if (para.target is RoleController) {
            tampTarget = para.target as RoleController;
        }
        else {
            throw new System.Exception(" 目标错误 ");
        }
        // x comes from the target's own transform, and y comes from roleTrans.now. Both are fixed
        // here, so the target moving later does not shift the spawns.
        startPosX = tampTarget.transform.position.x;
        startPosY = tampTarget.roleTrans.now.transform.position.y;
        tampTarget.StartCzfTask(Born());
    }


    /// <summary>
    /// 召唤
    /// </summary>
    IEnumerator Born() {
        float _startPosX = startPosX;
        Hashtable ss = GamePara.skillServant[createid];
        float timer = 0;
        for (int j = 0; j < turn; j++) {
            for (int i = 0; i < count; i++) {
                // Pair i sits at ±(pos + i × width). For example, pos = 1, width = 2 and count = 3
                // give offsets of 1, 3 and 5 on each side.
                SkillServantManager.current.GetServant(createid, new Vector2(_startPosX - pos - i * width, startPosY), para.fromRole, para.charge, para.skillId);
                SkillServantManager.current.GetServant(createid, new Vector2(_startPosX + pos + i * width, startPosY), para.fromRole, para.charge, para.skillId);
                // Time is added before each yield, so this waits until the accumulated steps reach
                // timeInterval. A value of 0 means no wait. The wait also follows the last pair of
                // a round.
                while (timer < timeInterval) {
                    timer += CzfFixedUpdateManager.deltaTime;
                    yield return CzfFixedUpdateManager.wait;
                }
                timer = 0;
            }
            float turnTime=0;
            while (turnTime<turnInterval)
            {
                turnTime+= CzfFixedUpdateManager.deltaTime;
                yield return CzfFixedUpdateManager.wait;
            }
        }
    }

        /// <summary>
        /// 脚本被删除时
        /// </summary>
    public override void MyStop() {
        base.MyStop();
    }
    }
