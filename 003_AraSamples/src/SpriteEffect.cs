/*
 * Sprite-frame effect: plays its sprites once on its SpriteRenderer at fps when enabled or started,
 * and is playing until the last frame has shown. Then it clears isPlaying and raises OnMyDestroy,
 * so a pooled effect goes back to its pool and a parent ParticleEffect sees it finished.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteEffect : FightEffect
{
    public float fps = 24f;
    public Sprite[] sprites;
    public bool isPlaying;
    private float index;

    void OnEnable()
    {
        Play();
    }

    public override void MyStart()
    {
        base.MyStart();
        Play();
    }

    void Play()
    {
        index = 0;
        isPlaying = true;
    }

    public override void Update()
    {
        base.Update();
        if (!isPlaying)
        {
            return;
        }
        if (sprites == null || index >= sprites.Length)
        {
            isPlaying = false;
            if (OnMyDestroy != null)
            {
                OnMyDestroy(this);
            }
            return;
        }
        GetComponent<SpriteRenderer>().sprite = sprites[Mathf.FloorToInt(index)];
        index += Time.deltaTime * fps;
    }

    public override void MyStop()
    {
        base.MyStop();
        isPlaying = false;
    }
}
