/*
 * Replays a projectile effect: each Play call restarts one coroutine that clears the child trails,
 * particles and sprites, snaps the object back to the position captured in Start, then steps it
 * every 0.04 s along a velocity from ParabolicInitialVelocity. That velocity is optionally tilted
 * 15 degrees and bent downward each step, and when time runs out the particles stop and the
 * sprites are hidden.
 */
using Ara;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestTrail : MonoBehaviour
{
    public float time = 3;
    public float speed = 10;
    public bool paowuxian;
    /// <summary>
    /// Set once in Start, so a Play made before Start runs resets the object to the origin.
    /// </summary>
    Vector3 pos0;
    Coroutine task;
    // Start is called before the first frame update
    void Start()
    {
        pos0 = transform.position;
    }

    public void Play(Vector2 dia)
    {
        // Stopping the running coroutine first means a replay never leaves two loops moving the
        // same transform.
        if (task != null) StopCoroutine(task);
        task = StartCoroutine(MyTask(dia));
    }

    IEnumerator MyTask(Vector3 pos)
    {
        TrailRenderer[] trails = GetComponentsInChildren<TrailRenderer>();
        ParticleSystem[] pss = GetComponentsInChildren<ParticleSystem>();
        SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer>();
        AraTrail[] tls = GetComponentsInChildren<AraTrail>();
        foreach (var item in srs)
        {
            item.enabled = true;
        }
        foreach (var item in pss)
        {
            item.Stop();
        }
        foreach (var item in tls)
        {
            item.Clear();
        }
        foreach (var item in trails)
        {
            // Trails are cleared and kept off until after the snap back to pos0, so the jump draws
            // no streak.
            item.Clear();
            item.enabled = false;
        }
        float t = 0;
        transform.position = pos0;
        yield return new WaitForEndOfFrame();
        Vector2 v = ParabolicInitialVelocity(pos, pos0) * speed;
        // Downward pull grows with speed squared: speed 10 gives 10 * 10 / 40 = 2.5 units per
        // second squared.
        float a = speed * speed / 40;
        if (paowuxian)
        {
            var q = Quaternion.Euler(0, 0, 15);
            v = q * v;
        }
        foreach (var item in trails)
        {
            item.enabled = true;
        }
        foreach (var item in pss)
        {
            item.Play();
        }
      
        // Fixed 0.04 s steps regardless of frame rate: time 3 gives about 75 steps.
        while (t < time)
        {
            yield return new WaitForSeconds(0.04f);
            t += 0.04f;
            transform.Translate(v * 0.04f, Space.World);
            if (paowuxian)
            {
               v +=(Vector2.down * a *0.04f);
            }
            transform.right = v;
        }
        foreach (var item in pss)
        {
            item.Stop();
        }
        foreach (var item in srs)
        {
            item.enabled = false;
        }
    }

    public Vector2 ParabolicInitialVelocity(Vector2 target, Vector2 pos0)
    {
        var list = MathTool.ParabolicInitialVelocity(pos0, target, -GamePara.gravity, GamePara.arrowSpeed);
        if (list != null)
        {
            Debug.Log("you");
            return list[0];
        }
        else
        {
            Debug.Log("wu");
            // With no solution the fallback is +x, so the projectile then flies right at exactly
            // speed.
            return Vector2.right;
        }
    }
}
