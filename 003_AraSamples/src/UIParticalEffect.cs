/*
 * Controls a group of child particle systems on a UI object. Play and Stop act on every cached
 * child system, and AddOrder shifts the sorting order of every child Renderer. With autoDestory
 * set, the object destroys itself once no system is playing and raises OnComplate just before.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIParticalEffect : MonoBehaviour
{
    public RectTransform rectTrans;

    public bool autoDestory;

    public event CzfEvent OnComplate;

    ParticleSystem[] _particleSystems;
    ParticleSystem[] particleSystems
    {
        get
        {
            // Cached on first use. An empty result is fetched again on the next access, so systems
            // added later are found only while none had been found.
            if (_particleSystems == null || _particleSystems.Length == 0)
            {
                _particleSystems = GetComponentsInChildren<ParticleSystem>();
            }
            return _particleSystems;
        }
    }

    void Awake()
    {
        rectTrans = GetComponent<RectTransform>();
    }

    public void AddOrder(int order)
    {
        Renderer[] ui = this.gameObject.GetComponentsInChildren<Renderer>();
        foreach (var r in ui)
        {
            if (r != null)
            {
                r.sortingOrder += order;
            }
        }
    }

    int index = 0;
    void Update()
    {
        // The first two Update calls are skipped, so the end check runs from the third frame on
        // and the effect can't be destroyed before then.
        if (index > 1)
        {
            if (autoDestory)
            {
                bool canDestory = true;
                foreach (ParticleSystem parSy in particleSystems)
                {
                    if (parSy != null && parSy.gameObject != null && parSy.isPlaying)
                    {
                        canDestory = false;
                        break;
                    }
                }
                if (canDestory)
                {
                    if (OnComplate != null)
                    {
                        OnComplate();
                    }
                    Destroy(this.gameObject);
                }
            }
        }
        index++;
    }

    public void Play()
    {
        foreach (ParticleSystem parSy in particleSystems)
        {
            if (parSy != null && parSy.gameObject != null)
            {
                parSy.Play(true);
            }
              
        }
    }

    public void Stop()
    {
        foreach (ParticleSystem parSy in particleSystems)
        {
            if (parSy != null && parSy.gameObject != null)
            {
                // Clears live particles as well as stopping emission, including those of child
                // systems.
                parSy.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            }
        }
    }
}
