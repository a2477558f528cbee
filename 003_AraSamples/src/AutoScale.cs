/*
 * Scales the object uniformly to 1.5 and back, 0.3 s each way, looping forever.
 */
using UnityEngine;
using DG.Tweening;

public class AutoScale : MonoBehaviour
{
    void Start()
    {
        transform.DOScale(1.5f, 0.3f).SetLoops(-1, LoopType.Yoyo);
    }
}
