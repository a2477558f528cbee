/*
 * Serializable anchor and pivot set, centred by default, read from and applied to RectTransforms.
 */
using UnityEngine;

[System.Serializable]
public class CzfLayoutStyle
{
    public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
    public Vector2 pivot = new Vector2(0.5f, 0.5f);
}
