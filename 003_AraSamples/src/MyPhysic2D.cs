/*
 * Runs overlap checks on a fixed tick instead of relying on physics callbacks. Colliders register
 * in a static list shared by every instance. Each tick, the first pass refreshes every collider's
 * hit buffer, and the second pass dispatches the hits, so all results are current before any
 * handler runs. MyStart and MyStop start and stop the loop on CzfFixedUpdateManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 用于服务器运行的物理模拟
/// </summary>
public class MyPhysic2D : MonoBehaviour
{
    private static List<MyCollider2D> _allCollider = new List<MyCollider2D>();

    public static void AddCollider(MyCollider2D coll)
    {
        if (!_allCollider.Contains(coll))
        {
            _allCollider.Add(coll);
        }
    }

    public static void DelCollider(MyCollider2D coll)
    {
        _allCollider.Remove(coll);
    }

    public const int MAX_CHECK_LEN = 20;

    public static MyPhysic2D current;

    CzfCoroutine coro;

    bool start;

    public void MyStart()
    {
        // The guard keeps repeated MyStart calls from starting a second task.
        if (!start)
        {
            start = true;
            coro = CzfFixedUpdateManager.current.StartTask(MyTask(), this);
        }
    }

    public void MyStop()
    {
        CzfFixedUpdateManager.current.StopTask(coro);
        start = false;
    }

    ContactFilter2D filter = new ContactFilter2D();
    ContactFilter2D filterL = new ContactFilter2D();
    ContactFilter2D filterR = new ContactFilter2D();
    ContactFilter2D filterLR = new ContactFilter2D();

    private void Awake()
    {
        current = this;
        // The ~ inverts the mask, so each filter matches every layer except the named floor
        // layers.
        filterL.SetLayerMask(~LayerMask.GetMask("LeftFloor"));
        filterR.SetLayerMask(~LayerMask.GetMask("RightFloor"));
        filterLR.SetLayerMask(~LayerMask.GetMask("LeftFloor","RightFloor"));
    }

    IEnumerator MyTask()
    {
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;

            if (start)
            {
                for (int i = 0; i < _allCollider.Count; i++)
                {
                    if (_allCollider[i] != null && _allCollider[i].gameObject != null && !_allCollider[i].onlyAccept)
                    {
                        CheckCollider(_allCollider[i]);
                    }
                    else
                    {
                        // Null, destroyed and onlyAccept entries are dropped here; i-- keeps the
                        // next entry from being skipped.
                        _allCollider.RemoveAt(i);
                        i--;
                    }
                }

                for (int i = 0; i < _allCollider.Count; i++)
                {
                    _allCollider[i].PhysicTriggerOnce(false);
                }
            }
        }
    }

    public void CheckCollider(MyCollider2D coll)
    {

        if (coll.gameObject.activeSelf && coll.coll != null && coll.coll.enabled)
        {
            ContactFilter2D f;
            // For example, ignoreLeftFloor true and ignoreRightFloor false pick filterL, which
            // excludes only LeftFloor. Both default to true, which picks filterLR.
            if (coll.ignoreLeftFloor&&coll.ignoreRightFloor)
            {
                f = filterLR;
            }
            else if (coll.ignoreLeftFloor)
            {
                f = filterL;
            }
            else if (coll.ignoreRightFloor)
            {
                f = filterR;
            }
            else{
                f = filter;
            }
            // This returns the number of hits written into result, capped by the array's length.
            coll.resultLen = Physics2D.OverlapCollider(coll.coll, f,coll.result);
        }
    }
}
