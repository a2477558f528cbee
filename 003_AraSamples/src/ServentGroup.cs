/*
 * Plays a spread-out intro: MyTask records each item's local position, collapses all items to the
 * local origin, waits one fixed update, then moves them back over 0.5 seconds.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ServentGroup : MonoBehaviour
{
    public Transform[] items;
    public Transform target;
    public float speed = 1;
    void Start()
    {
        MyStart();
    }
    private void MyStart()
    {
        StartCoroutine(MyTask());
    }

    IEnumerator MyTask()
    {
        var wait = new WaitForFixedUpdate();
        float deltaTime = Time.fixedDeltaTime;
        var poses = new Vector3[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            poses[i] = items[i].localPosition;
            items[i].localPosition = Vector3.zero;
        }
        yield return wait;
        float time = 0;
        float cost = 0.5f;
        while (time < cost)
        {
            yield return wait;
            // Steps by the fixedDeltaTime read at start; at 0.02, after 10 ticks time is 0.2 and
            // items are 40% of the way out.
            time += deltaTime;
            for (int i = 0; i < items.Length; i++)
            {
                items[i].localPosition = Vector3.Lerp(Vector3.zero, poses[i], time / cost);
            }
        }
    }
}
