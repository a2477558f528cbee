/*
 * Groups the LoadStageCells below it; MyStart collects them and passes each one this stage's
 * sortlayer, after LoadMap has added its offset.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class LoadStage : MonoBehaviour
{
    [UnityEngine.HideInInspector]
    public List<LoadStageCell> stageCells = new List<LoadStageCell>();
    public int sortlayer = -100;
    public int fightType;

    public void MyStart()
    {
        stageCells = new List<LoadStageCell>(GetComponentsInChildren<LoadStageCell>());
        foreach (LoadStageCell l in stageCells)
        {
            l.MyStart(sortlayer);
        }
    }
}
