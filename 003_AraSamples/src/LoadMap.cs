/*
 * Prepares one side's map prefab. It finds the role spawn point, collects and starts every
 * LoadStage below it, hands the MapShaderItem list to each MapShaderBg, and spawns hit and destroy
 * effects ahead of time. FightMap calls MyStart, then reads stages, roleCreatePos and the effect,
 * sound and down-cell fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class LoadMap : MonoBehaviour {
    /// <summary>
    /// Added to each stage's own sortlayer before that stage starts, so one value offsets every
    /// sprite on this map.
    /// </summary>
    public int sortlayer;
    [NonSerialized]
    public Servant20102 hidden;
    [NonSerialized]
    public List<LoadStage> stages;
    [NonSerialized]
    public RoleCreatePos roleCreatePos;
    public string hitEffect = "BDXS_fx";
    public string destroyEffect = "BDXC_fx";
    public LoadStageCell downCell;
    public LoadStageCell[] downCells;
    public string crossbow = "YP_10004";
    public string hitSound = string.Empty;
    public string destroySound = string.Empty;
    public void MyStart()
    {
        roleCreatePos = GetComponentInChildren<RoleCreatePos>();
        if (roleCreatePos == null)
        {
            throw new Exception("地图没有初始位置!!");
        }
        //创建 空格列表
        stages = new List<LoadStage>(GetComponentsInChildren<LoadStage>());
        foreach (LoadStage stage in stages)
        {
            // The stage's sortlayer is changed in place, so calling MyStart twice would add the
            // offset twice.
            stage.sortlayer += sortlayer;
            stage.MyStart();
        }

        MapShaderItem[] items = GetComponentsInChildren<MapShaderItem>();
        MapShaderBg[] bgs = GetComponentsInChildren<MapShaderBg>();
        foreach (MapShaderBg bg in bgs)
            bg.MyStart(items);


        //预加载播放 打击和破坏 特效
        for (int i = 0; i < 15; i++)
        {
            EffectManager.current.CreateEffect(hitEffect, new Vector3(1000, 0, 0), Quaternion.identity, 
                FightController.current.transform,false);
            EffectManager.current.CreateEffect(destroyEffect, new Vector3(1000, 0, 0), Quaternion.identity, 
                FightController.current.transform, false);
            EffectManager.current.CreateEffect("00_sj_fx", new Vector3(1000, 0, 0), Quaternion.identity,
                 FightController.current.transform, false);
        }
    }
}
