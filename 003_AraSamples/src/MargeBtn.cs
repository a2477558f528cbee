/*
 * Drives one on-screen button tied to the entry at its index in a list of skill IDs. OnProgress
 * places it above that skill's SkillItem and shows it once margePoint reaches needPoint; it hides
 * for short lists or hidden IDs. The pointer handlers turn a press into a click if the pointer
 * never left the button. Otherwise it becomes a drag that starts on leaving, continues outside,
 * and ends with EndDrag outside or Cancel back inside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MargeBtn : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler {
    [Space(15)]
    public int index;
    [Space(15)]
    public Image margeIcon;
    public Image outFrame;
    public Image bg;
    public RectTransform effectPos;

    [System.NonSerialized]
    public int skillId;

    private Canvas aCanvas;
    [System.NonSerialized]
    public SkillItem skillItem;
    private RectTransform rectTrans;

    public event CzfEvent<MargeBtn> OnClick;
    public event CzfEvent<MargeBtn, Vector2> StartDrag;
    public event CzfEvent<MargeBtn, Vector2> Drag;
    public event CzfEvent<MargeBtn, Vector2> EndDrag;
    public event CzfEvent<MargeBtn> Cancel;

    void Awake()
    {
        rectTrans = GetComponent<RectTransform>();
        // Needs a GameObject named ACanvas; its world camera is used by every hit test below.
        aCanvas = GameObject.Find("ACanvas").GetComponent<Canvas>();
    }

    public void OnProgress(List<int> margeIds, float margePoint, float needPoint)
    {
        // Slots past the end of the list hide themselves; e.g. index 2 shows only when margeIds
        // has at least three entries.
        if (margeIds == null || margeIds.Count <= index)
        {
            gameObject.SetActive(false);
            return;
        }
        int skillId = margeIds[index];
        // Config and SkillItem lookups run only when this slot's ID changes; an unknown ID logs
        // and returns, leaving position and visibility unchanged.
        if (this.skillId != skillId)
        {
            var skillConfig = GamePara.GetSkillConfig(skillId);
            if (skillConfig == null)
            {
                Debug.LogError("没有这个符文:" + skillId);
                return;
            }
            this.skillId = skillId;
            int modelId = skillConfig.GetVal<int>("modelid");
            skillItem = ZWidget<GameWidget>.instance.skillItems[modelId];
        }
        if (skillItem != null)
        {
            // Sits 0.75 units along the parent's up direction, converted to world space, above the
            // matching SkillItem.
            transform.position = skillItem.transform.position + transform.parent.TransformDirection(Vector3.up * 0.75f);
        }

        if (margePoint < needPoint)
        {
            gameObject.SetActive(false);
            isPlaySound = false;
        }
        else
        {
            if (!isPlaySound)
            {
                isPlaySound = true;
            }
            gameObject.SetActive(true);
            // Showing the button re-applies the stored hide list, which may hide it again
            // immediately.
            UpdateHideSkillIDs(hideSkillIDs);
        }
    }

    private bool outed;
    private bool lastOuted;
    public void OnDrag(PointerEventData eventData)
    {
        // outed latches true once the pointer leaves during this press, while lastOuted reflects
        // only the previous drag event. Leaving fires StartDrag, staying out fires Drag, and
        // coming back inside fires Cancel.
        bool contains = RectTransformUtility.RectangleContainsScreenPoint(rectTrans, eventData.position, aCanvas.worldCamera);
        if (!contains)
        { // 超出主体
            outed = true;
            if (!lastOuted)
            {
                if (StartDrag != null)
                {
                    StartDrag(this, eventData.position);
                }
            }
            else
            {
                if (Drag != null)
                {
                    Drag(this, eventData.position);
                }
            }
        }
        else
        { /// 没有超出主体
            if (lastOuted && Cancel != null)
            {
                Cancel(this);
            }
        }
        lastOuted = !contains;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // Because outed stays latched, a release inside after leaving gives Cancel rather than
        // OnClick.
        if (!outed)
        {
            if (OnClick != null)
            {
                OnClick(this);
            }
        }
        else
        {
            bool contains = RectTransformUtility.RectangleContainsScreenPoint(rectTrans, eventData.position, aCanvas.worldCamera);
            if (!contains)
            {
                if (EndDrag != null)
                {
                    EndDrag(this, eventData.position);
                }
            }
            else
            { /// 没有超出主体
                if (Cancel != null)
                {
                    Cancel(this);
                }
            }
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        // Resets both flags so each press starts as a potential click.
        outed = false;
        lastOuted = false;
    }

    bool isPlaySound;

    int[] hideSkillIDs;
    public void UpdateHideSkillIDs(int[] skillIDs)
    {
        hideSkillIDs = skillIDs;
        // A null or empty list hides nothing and never re-shows a hidden button; the list is kept
        // for later OnProgress calls.
        if (hideSkillIDs == null || hideSkillIDs.Length == 0) return;

        if (skillId != 0
            && gameObject.activeSelf
            && ZMethodTool.Constains(skillIDs, skillId)
            )
        {
            gameObject.SetActive(false);
        }
    }
}
