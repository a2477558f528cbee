/*
 * Starts every child particle system and, while started, checks each frame whether any particle
 * system or child SpriteEffect still plays. When none do, it clears started and raises OnMyDestroy
 * once. The child components are cached on the first start only, so children added later are never
 * tracked. MyStop raises OnMyDestroy directly, without waiting.
 */
using UnityEngine;

public class ParticleEffect : FightEffect
{
    public bool started;
    ParticleSystem[] particleSystems;
    SpriteEffect[] effects;
    

    public override void Update()
    {
        base.Update();
        if (started)
        {
            bool isAllDestory = true;
            foreach(ParticleSystem particleSystem in particleSystems)
            {
                // A system that was destroyed counts as finished, so missing children cannot keep
                // the effect alive forever.
                if (particleSystem!=null && particleSystem.gameObject != null && particleSystem.isPlaying )
                {
                    isAllDestory = false;
                    break;
                }
            }
            // The sprite effects are only polled once every particle system has stopped.
            if (isAllDestory && effects != null && effects.Length >0)
            {
                for(int i = 0; i < effects.Length; i++)
                {
                    if (effects[i].isPlaying)
                    {
                        isAllDestory = false;
                        break;
                    }
                }
            }
            if (isAllDestory)
            {
                // Clearing started before the callback makes the finish report happen only once
                // per start.
                started = false;
                if (OnMyDestroy != null)
                {
                    OnMyDestroy(this);
                }
            }
        }
    }

    [ContextMenu("MyStart")]
    public override void MyStart()
    {
        base.MyStart();
        if(particleSystems == null)
        {
            particleSystems = GetComponentsInChildren<ParticleSystem>();
            effects = GetComponentsInChildren<SpriteEffect>();
        }
        started = true;
        if (particleSystems != null)
        {
            foreach (ParticleSystem particleSystem in particleSystems)
            {
                // Play(false) starts just this system. Each child system is already in the array,
                // so each one is started on its own.
                particleSystem.Play(false);
            }
        }
        else
        {
            Debug.LogError("particleSystems == null");
        }
    }


    public override void MyStop()
    {
        base.MyStop();
        if (OnMyDestroy != null)
        {
            OnMyDestroy(this);
        }
    }
}
