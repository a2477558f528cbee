/*
 * Runs a repeating 14 second cycle on a Spine character: idle until 5 s, walk forward at 1 unit
 * per second until 8 s, idle until 11 s, walk back until 14 s, then reset. FixedUpdate switches
 * animations on track 1 at each boundary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class RoleMove : MonoBehaviour {
    public string idelName;
    public string attackName;
    public string moveFoewordName;
    public string moveBackName;
    SkeletonGraphic spine;
    private float time01;

    void Start() {
        spine = GetComponentInChildren<SkeletonGraphic>();
    }

    private void FixedUpdate()
    {
        time01+=Time.deltaTime;
        // Moves about 3 units out and 3 units back in each cycle, so the character ends up near
        // where it started.
        if (time01>= 5&&time01<=8)
        {
            transform.localPosition += new Vector3(1, 0, 0)*Time.deltaTime;
        }
        if (time01>=11&&time01<=14)
        {
            transform.localPosition -= new Vector3(1, 0, 0) * Time.deltaTime;
        }
        // Fires only on the step that crosses 5. With 0.02 s steps, time01 moving from 4.99 to
        // 5.01 passes the check, while 5.03 fails because 5.01 is not below 5.
        if (time01 >= 5 && time01 - Time.deltaTime < 5)
        {
            spine.AnimationState.SetAnimation(1 , moveFoewordName, true);
        }
        if (time01 >= 8 && time01 - Time.deltaTime < 8)
        {
            spine.AnimationState.SetAnimation(1, idelName, true);
            
        }
        if (time01 >= 11 && time01 - Time.deltaTime < 11)
        {
            spine.AnimationState.SetAnimation(1, moveBackName, true);
        }
        if (time01 >= 14)
        {
            spine.AnimationState.SetAnimation(1, idelName, true);
            time01 = 0;
        }
    }
    /// <summary>
    /// Adds one to time01 each second and switches animations at 5, 8, 11 and 14. The reset at 14
    /// keeps time01 below 15, so the loop never ends on its own.
    /// </summary>
    IEnumerator MoveTask()
    {
        while (time01<15)
        {
            time01++;
            

            if (time01 == 5)
            {
                spine.AnimationState.SetAnimation(1 , moveFoewordName, true);
            }
            if (time01 == 8)
            {
                spine.AnimationState.SetAnimation(1, idelName, true);
            }
            if (time01 == 11)
            {
                spine.AnimationState.SetAnimation(0, moveBackName, true);
            }
            if (time01 == 14)
            {
                spine.AnimationState.SetAnimation(1, idelName, true);
                time01 = 0;
            }
            yield return new WaitForSeconds(1);
        }
        
        
    }
}
