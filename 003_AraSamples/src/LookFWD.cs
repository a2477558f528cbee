/*
 * Turns the object to follow its own motion: on each fixed tick, if it has moved since the last
 * tick, it aims along that movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LookFWD : MonoBehaviour {
    private Vector3 lastPos;
    // Use this for initialization
    void Start () {
        lastPos = transform.position;
        CzfFixedUpdateManager.current.StartTask(MyFixedTask(), this);
    }

    private IEnumerator MyFixedTask() {
        while (true) {
            yield return CzfFixedUpdateManager.wait;
            MyFixedUpdate();
        }
    }

    private void MyFixedUpdate() {
        if(transform.position != lastPos) {
            transform.LookAt(transform.position + (transform.position - lastPos));
            // LookAt points local +Z along the motion, and turning -90 about local Y then leaves
            // local +X pointing that way.
            transform.Rotate(0, -90, 0, Space.Self);

            lastPos = transform.position;
        }
    }
}
