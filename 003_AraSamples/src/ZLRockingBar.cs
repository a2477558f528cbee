/*
 * On-screen joystick that turns pointer presses and drags into a horizontal move state and a jump
 * flag for other code to read. Press and drag both run CheckStatus. It converts the pointer into
 * the knob's parent space, moves the knob image, and sets status to -1, 0 or 1 from the x offset.
 * While ZUserData's ControlModel is on, dragging high enough sets the jump flag. Release restores
 * the idle image, returns the knob to a fixed offset and clears every state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class ZLRockingBar : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public Image defaultState;
    public Image clickStage;
    public Image leftArrow, rightArrow;
    public RectTransform topArrow;
    [NonSerialized]
    public int status;
    /// <summary>
    /// 1 after an upward drag requests a jump, 0 otherwise; written through SetJump.
    /// </summary>
    public int jump;
    [NonSerialized]
    public bool isControl;
    public bool isJump;//是否跳跃点
    /// <summary>
    /// Latches after a jump request, so jump is set to 1 only on entering the upward zone and not
    /// on every drag event while the pointer stays there.
    /// </summary>
    public bool inSingleJump;

    RectTransform clickStageRect;

    void Start()
    {
        clickStageRect = clickStage.GetComponent<RectTransform>();
    }

    public void OnDrag(PointerEventData eventData)
    {
        CheckStatus(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        defaultState.gameObject.SetActive(false);
        clickStage.gameObject.SetActive(true);
        isControl = true;
        CheckStatus(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        defaultState.gameObject.SetActive(true);
        clickStage.gameObject.SetActive(false);
        SetStatus(0);
        SetJump(0);
        clickStage.rectTransform.localPosition = new Vector2(0, -18);
        isControl = false;
        isJump = false;
        inSingleJump = false;
    }

    void CheckStatus(PointerEventData eventData)
    {
        Vector2 v = clickStageRect.Screen2UILocalPosition(eventData.position);
        // Past 95 units the knob is drawn at radius 110 in the pointer's direction. For example,
        // v=(200,0) places it at (110,0).
        if (v.magnitude >= 95f)
        {
            clickStage.rectTransform.localPosition = v.normalized * 110;
        }
        else
        {
            clickStage.rectTransform.localPosition = v;
        }
        // A dead zone of ±40 on x means no movement, so v.x=30 gives status 0. SetStatus runs
        // before the jump check, which can show topArrow again after status 0 has hidden it.
        if (v.x >= 40f)
        {
            SetStatus(1);
        }
        else if (v.x <= -40f)
        {
            SetStatus(-1);
        }
        else
        {
            SetStatus(0);
        }
        
        // Jump input is read only when ControlModel is true; otherwise the jump state is left
        // unchanged.
        if (ZUserData.instance.ControlModel)
        {
            // Any y of 80 or more requests a jump, because this band and the band above it set the
            // same state.
            if (v.y >= 80 && v.y <= 100)//是跳跃点
            {
                isJump = false;
                if (!inSingleJump)
                {
                    inSingleJump = true;
                    SetJump(1);
                }
                topArrow.gameObject.SetActive(true);
            }
            else if (v.y > 100f)
            {
                topArrow.gameObject.SetActive(true);
                isJump = false;
                if (!inSingleJump)
                {
                    inSingleJump = true;
                    SetJump(1);
                }
            }
            else
            {
                SetJump(0);
                isJump = false;
                inSingleJump = false;
                topArrow.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 设置移动行为
    /// </summary>
    /// <param name="status"></param>
    public void SetStatus(int status)
    {
        this.status = status;
        if (status==0)
        {
            if (isControl)
            {
                defaultState.gameObject.SetActive(false);
                clickStage.gameObject.SetActive(true);
            }
            else
            {
                defaultState.gameObject.SetActive(true);
                clickStage.gameObject.SetActive(false);
            }
            rightArrow.gameObject.SetActive(false);
            leftArrow.gameObject.SetActive(false);
            topArrow.gameObject.SetActive(false);
        }
        else if (status == 1)
        {
            defaultState.gameObject.SetActive(false);
            clickStage.gameObject.SetActive(true);
            rightArrow.gameObject.SetActive(true);
            leftArrow.gameObject.SetActive(false);
        }
        else
        {
            // Any status other than 0 or 1 is shown as moving left.
            defaultState.gameObject.SetActive(false);
            clickStage.gameObject.SetActive(true);
            leftArrow.gameObject.SetActive(true);
            rightArrow.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 设置跳跃行为
    /// </summary>
    /// <param name="jump"></param>
    public void SetJump(int jump)
    {
        this.jump = jump;
    }
}
