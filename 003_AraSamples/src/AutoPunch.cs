/*
 * Loops a small hop with a vertical squash on this transform while canAnimation is true, using a
 * DOTween sequence. The local position and scale go back to their starting values whenever it
 * stops or the object is disabled.
 */
using DG.Tweening;
using UnityEngine;

public class AutoPunch : MonoBehaviour
{
    private Vector3 initPos;

    private Sequence sequence;

    private bool _canAnimation = true;
    public bool canAnimation
    {
        get
        {
            return _canAnimation;
        }
        set
        {
            // The start or stop runs before the flag is stored, even when the value doesn't
            // change.
            if (value == false)
            {
                StopAnimation();
            }
            else
            {
                StartAnimation();
            }
            _canAnimation = value;
        }
    }

    void Awake()
    {
        initPos = transform.localPosition;
    }

    void OnEnable()
    {
        StopAnimation();
        if (canAnimation)
        {
            StartAnimation();
        }
    }

    void StartAnimation()
    {
        StopAnimation();
        // One loop lasts 0.9 s: 0.3 s up 5 units, 0.3 s back and a 0.3 s pause, with the 0.6 s
        // punch scale running from time 0. -1 repeats it forever.
        sequence = DOTween.Sequence();
        sequence.Append(transform.DOLocalMoveY(initPos.y + 5, 0.3f));
        sequence.Append(transform.DOLocalMoveY(initPos.y, 0.3f));
        sequence.AppendInterval(0.3f);
        sequence.Insert(0, transform.DOPunchScale(new Vector3(0, 0.2f, 0), 0.6f, 1).SetEase(Ease.InOutElastic));
        sequence.SetLoops(-1);
    }

    void StopAnimation()
    {
        transform.localPosition = initPos;
        transform.localScale = Vector3.one;
        if (sequence != null)
        {
            sequence.Kill();
        }
    }

    void OnDisable()
    {
        StopAnimation();
    }
}
