/*
 * Spawns count servants of the configured id at the event target's position, each owned by the
 * event's source role. Each one is rescaled when the configured scale differs from 1. The config
 * is pipe-separated: count, servant id, then a third value read through GetArrayElement.
 */
using System;
using System.Collections;
using UnityEngine;
/// <summary>
/// 生成动态物体
/// </summary>
public class Ability1004 : AbilityBase {
    /// <summary>
    /// 生成物数量
    /// </summary>
    public int count;

    public string createid;

    public float localScale;

    public override void LoadConfig(Hashtable config) {
        base.LoadConfig(config);
        string[] arr = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        count = Convert.ToInt32(arr[0]);
        createid = arr[1];
        localScale = arr.GetArrayElement<float>(2, 1);
    }

    public override void Execute(TAEventPara para) {
        base.Execute(para);
        // Nothing is spawned when the event has no source role.
        if (para.fromRole == null) {
            return;
        }
        for (int i = 0; i < count; i++) {
            Hashtable gameServantItem = GamePara.skillServant[createid];
            Vector2 pos = para.target.transform.position;
            SkillServant serv = SkillServantManager.current.GetServant(createid, pos, para.fromRole, para.charge, para.skillId);
            // A scale of exactly 1 leaves the spawned servant's own scale untouched; a null
            // servant is skipped.
            if (localScale != 1 && serv != null) {
                serv.transform.localScale = Vector3.one * localScale;
            }
        }
    }
}
