/*
 * Scales every enabled particle system under this object to its scale. Init records the base
 * values into one flat list in a fixed order, then Update2 walks the systems again in the same
 * order and writes each value times ScaleSize. The two walks must see the same systems, the same
 * enabled renderers, the same startSize3D setting and the same zero or non-zero pivots; otherwise
 * ct reads the wrong entries or runs past the end.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScaleParticles : MonoBehaviour
{

    public float ScaleSize = 1;

    /// <summary>
    /// Per system this holds one or three start sizes, then speed, lengthScale, velocityScale,
    /// optionally three pivot values and optionally three scale values.
    /// </summary>
    public List<float> initialSizes = new List<float>();

    private bool setScale;

    private bool autoSize;
    void Start()
    {
        Init();
    }

    public void Init()
    {
        // Init reads the values currently set, so calling it again after scaling multiplies twice.
        // A size of 0.5 at scale 2 becomes 1, and a second Init at scale 2 makes it 2.
        ScaleSize = this.gameObject.transform.lossyScale.z;
        initialSizes.Clear();
        ParticleSystem[] particles = this.gameObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particles.Length; i++)
        {
            ParticleSystem system = particles[i];
            if (system != null && system.gameObject != null)
            {
                ParticleSystemRenderer r = system.GetComponent<ParticleSystemRenderer>();
                //渲染没关闭才有必要渲染

                if (r && r.enabled)
                {
                    var main = system.main;
                    if (main.startSize3D)
                    {
                        initialSizes.Add(main.startSizeXMultiplier);
                        initialSizes.Add(main.startSizeYMultiplier);
                        initialSizes.Add(main.startSizeZMultiplier);
                    }
                    else
                    {
                        initialSizes.Add(main.startSizeMultiplier);
                    }
                   
                    // Speed is scaled along with size so that particles cover the same distance
                    // relative to their size.
                    initialSizes.Add(main.startSpeedMultiplier);
                    initialSizes.Add(r.lengthScale);
                    initialSizes.Add(r.velocityScale);
                    // A zero pivot adds no entries; the same check in Update2 keeps the reads
                    // aligned.
                    if (r.pivot != Vector3.zero)
                    {
                        initialSizes.Add(r.pivot.x);
                        initialSizes.Add(r.pivot.y);
                        initialSizes.Add(r.pivot.z);
                    }
                    if (setScale)
                    {
                        initialSizes.Add(system.transform.localScale.x);
                        initialSizes.Add(system.transform.localScale.y);
                        initialSizes.Add(system.transform.localScale.z);
                    }
                }
            }
        }
        // Applies the recorded values right away.
        Update2();
    }

    void Update2()
    {
        if (autoSize)
        {
            // When autoSize is set, scales within 0.001 of the current y scale count as unchanged
            // and skip the whole pass.
            if(Mathf.Abs(ScaleSize- this.gameObject.transform.lossyScale.y)<0.001f)
            {
                return;
            }
            else
            {
                ScaleSize = this.gameObject.transform.lossyScale.y;
            }
        }
        int ct = 0;
        ParticleSystem[] particles = this.gameObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particles.Length; i++)
        {
            ParticleSystem system = particles[i];
            if (system != null && system.gameObject != null)
            {
                ParticleSystemRenderer r = system.GetComponent<ParticleSystemRenderer>();
                //渲染没关闭才有必要渲染
                if (r && r.enabled)
                {
                    var main = system.main;
                    if (main.startSize3D)
                    {
                        main.startSizeXMultiplier = initialSizes[ct++] * ScaleSize;
                        main.startSizeYMultiplier = initialSizes[ct++] * ScaleSize;
                        main.startSizeZMultiplier = initialSizes[ct++] * ScaleSize;
                    }
                    else
                    {
                        main.startSizeMultiplier = initialSizes[ct++] * ScaleSize;
                    }
                    // Example: with startSize3D off, a zero pivot and setScale off, a system uses
                    // four entries. A size of 0.5 at ScaleSize 2 becomes 1.
                    main.startSpeedMultiplier = initialSizes[ct++] * ScaleSize;
                    r.lengthScale = initialSizes[ct++] * ScaleSize;
                    r.velocityScale = initialSizes[ct++] * ScaleSize;
                    if (r.pivot != Vector3.zero)
                    {
                        r.pivot = new Vector3(initialSizes[ct++] * ScaleSize, initialSizes[ct++] * ScaleSize, initialSizes[ct++] * ScaleSize);
                    }
                    if (setScale)
                    {
                        system.transform.localScale = system.transform.localScale.SetX(initialSizes[ct++] * ScaleSize);
                        system.transform.localScale = system.transform.localScale.SetY(initialSizes[ct++] * ScaleSize);
                        system.transform.localScale = system.transform.localScale.SetZ(initialSizes[ct++] * ScaleSize);
                    }
                }
            }
        }
    }
}
