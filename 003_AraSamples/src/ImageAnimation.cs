/*
 * Plays a sprite flipbook on the required Image: each frame advances a fractional index by
 * deltaTime times fps, wraps past the end to loopIndex (or, with negative fps, from below zero to
 * just under the last frame), and without loop calls MyStop every frame instead of changing the
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 帧动画，用sprite做动画用这个
/// </summary>
[RequireComponent(typeof(Image))]
public class ImageAnimation : MonoBehaviour
{
    public float fps = 24f;
    public bool loop = true;
    public Sprite[] sprites;
    public int loopIndex = 0;
    private Image image;
    private float index;
    // Use this for initialization
    void Start()
    {
        image = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        index += Time.deltaTime * fps;
        if (index >= sprites.Length)
        {
            if (loop)
            {
                index = loopIndex;
            }
            else
            {
                MyStop();
                return;
            }
        }
        else if (index < 0)
        {
            if (loop)
            {
                index = sprites.Length - 0.01f;
            }
            else
            {
                MyStop();
                return;
            }
        }
        // Flooring picks the frame, e.g. index 2.7 shows sprites[2].
        image.sprite = sprites[Mathf.FloorToInt(index)];
    }
    public void MyStop()
    {
    }
}
