/*
 * Moves the object back and forth between the local positions of PointA and PointB on fixed ticks.
 * OnEnable puts it at the chosen point's x with y 0, copies that point's rotation and heads toward
 * it. Reaching a target switches to the other point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoopUpDownMove : MonoBehaviour {
	public Transform PointA;
	public Transform PointB;
	public bool isArrowA=false;
	public float speed = 3;
	private Vector3 Target;
	private CzfCoroutine myTask;
	private void OnEnable() {
		//每次初始化都会回到起点
		if (isArrowA) {
			Target = PointA.transform.localPosition;
			transform.localPosition = new Vector3(PointA.localPosition.x,0);
			transform.rotation = PointA.rotation;
		}else {
			Target = PointB.transform.localPosition;
			transform.localPosition = new Vector3(PointB.localPosition.x, 0);
			transform.rotation = PointB.rotation;
		}
        if (CzfFixedUpdateManager.current != null) {
            myTask = CzfFixedUpdateManager.current.StartTask(MyFixedTask(), this);
        }
	}

	private void OnDisable() {
        if (CzfFixedUpdateManager.current != null) {
            CzfFixedUpdateManager.current.StopTask(myTask);
        }
    }

	private IEnumerator MyFixedTask() {
		while (true) {
			yield return CzfFixedUpdateManager.wait;
			// MoveTowards never passes Target, so the equality below is reached; for example,
			// speed 3 with a 0.02 tick moves 0.06 units per step.
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, Target, CzfFixedUpdateManager.deltaTime*speed);
			if (transform.localPosition == Target) {//到达
				Toggle();
			}
		}
	}

	private void Toggle() {
		if (Target == PointA.transform.localPosition) {
			Target = PointB.transform.localPosition;
		}else {
			Target = PointA.transform.localPosition;
		}
	}

}
