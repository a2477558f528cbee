/*
 * Keeps a BoxCollider2D's height equal to the vertical gap between two transforms' local
 * positions. A CzfFixedUpdateManager task recomputes it on each tick and runs from OnEnable to
 * OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowColliderLength : MonoBehaviour {
    public Transform arrrowA;
    public Transform arrrowB;
    private BoxCollider2D myCollider;
    CzfCoroutine myTask;
    private void Awake() {
        myCollider = GetComponent<BoxCollider2D>();
    }

    private void OnEnable() {
        if (CzfFixedUpdateManager.current != null) {
            // Stopping the old task first keeps repeated enables from running two loops at once.
            CzfFixedUpdateManager.current.StopTask(myTask);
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
            myCollider.size = new Vector2(myCollider.size.x, Mathf.Abs(arrrowA.localPosition.y - arrrowB.localPosition.y));
        }
    }
}
