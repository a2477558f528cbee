/*
 * Runs a timed test of effects and animation driven by Space presses. Start records the starting
 * position and loops Standby. Each press swaps the effects, plays the trail and the attack, and
 * starts MyTask, which restores the effects after the wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class EffectTest : MonoBehaviour {

    public TestTrail effect01;

    public GameObject effect02;
    public GameObject effect03;

    public GameObject spine;

    SkeletonAnimation hero;

    /// <summary>
    /// Assigning this Vector2 back to a transform position gives a z of zero.
    /// </summary>
    private Vector2 pos;

    public float time01 = 0.5f;
    void Start () {
        pos = transform.position;
        if (spine != null)
        {
            hero = spine.GetComponent<SkeletonAnimation>();
            if(hero != null)
            {
                hero.AnimationState.SetAnimation(0, "Standby", true);
            }
        }
    }
	
	void Update () {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            if(effect03 != null)
            {
                effect03.gameObject.SetActive(false);
            }
            if (effect02 != null)
            {
                effect02.gameObject.SetActive(false);
            }
            if (effect01 != null)
            {
                effect01.gameObject.SetActive(true);
                effect01.Play(transform.position);
            }
            StartCoroutine(MyTask());
            PlayAnimation();
        }
    }


    IEnumerator MyTask()
    {
        // With time01 at 0.5, one pass waits one second and leaves -0.5, so the reset runs after
        // about a second. Every press starts another coroutine that shares time01.
        while (time01 > 0)
        {
            yield return new WaitForSeconds(1);
            time01 -- ;
        }

        if(time01 <= 0)
        {
            if (effect02 != null)
            {
                effect02.transform.position = pos;
                effect02.gameObject.SetActive(true);
            }
            if (effect03 != null)
            {
                effect03.transform.position = pos;
                effect03.gameObject.SetActive(false);
            }

            // Restores the wait for the next press.
            time01 = 0.5f;
        }
    }

    public void PlayAnimation()
    {
        if(spine != null && hero != null)
        {
            hero.AnimationState.SetAnimation(0, "attack_down", false);

            // attack_up plays on track 1 at one third weight, layered over attack_down.
            var animA = hero.AnimationState.SetAnimation(1, "attack_up", false);
            animA.Alpha = 0.33333334f;

            // A zero delay queues Standby after attack_down ends. The empty animation then clears
            // the upper layer.
            hero.AnimationState.AddAnimation(0, "Standby", true, 0.0f);
            hero.AnimationState.AddEmptyAnimation(1, 0.0f, 0.0f);
        }
    }
}
