/*
 * Each start of the sibling SpriteEffect makes the control object grow from zero to full scale
 * over two seconds.
 */
using DG.Tweening;
using UnityEngine;

public class JND_Effect : MonoBehaviour
{
    public SpriteEffect control;
    SpriteEffect se;

    void Awake()
    {
        se = GetComponent<SpriteEffect>();
        // Removing before adding keeps exactly one subscription.
        se.OnMyStart -= MyStart;
        se.OnMyStart += MyStart;
    }
    void MyStart()
    {
        control.transform.localScale = Vector3.zero;
        control.transform.DOScale(1, 2);
    }
}
