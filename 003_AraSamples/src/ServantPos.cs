/*
 * A placement slot on a stage; constructing one records the stage's up position and links the
 * stage back to this slot.
 */
using UnityEngine;
using System;
using PrideNor;
using WelviTor;
using DG.Tweening;
using LitJson;


[Serializable]
public class ServantPos
{
    public int index;
    public SkillServant servant;
    public Stage stage;
    public Vector2 pos;
    public ServantPos(Stage stage)
    {
        this.stage = stage;
        this.pos = stage.GetUpPos();
        stage.sPos = this;
    }

    /// <summary>
    /// Free only while no active servant occupies it and its stage exists and is active.
    /// </summary>
    public bool CanUse()
    {
        if (servant != null && servant.gameObject != null && servant.gameObject.activeSelf )
        {
            return false;
        }
        if (stage == null ||stage.gameObject == null || !stage.gameObject.activeSelf)
        {
            return false;
        }
        return true;
    }
}
