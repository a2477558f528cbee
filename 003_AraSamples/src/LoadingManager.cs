/*
 * Opens MatchLoadingWgt when the loading target is the fight scene, LoadingWidget otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingManager : MonoBehaviour {
	void Start () {
        if (LoadingWidget.levelName == "fightScene3D 003")
        {
            ZUITool.instance.OpenWidget<MatchLoadingWgt>(true);
        }
        else
        {
            ZUITool.instance.OpenWidget<LoadingWidget>(false);
        }
	}
}
