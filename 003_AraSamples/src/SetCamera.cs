using UnityEngine;
using System.Collections;

public class SetCamera : CzfMonoBehaviour {
    // Use this for initialization
    IEnumerator Start() {
        yield return new WaitForEndOfFrame();
        GetCom<Canvas>().worldCamera = FightController.current.fightCamera;
    }

    // Update is called once per frame
    void Update() {

    }
}
