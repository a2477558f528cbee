/*
 * One skill button in the fight UI. Load fills cost, name, icon, quality frame and name background
 * from a SkillInfo and the skill template. Touch handling tells a tap from a drag: a press scales
 * the button up, dragging outside its rect raises StartDrag once and then Drag, coming back inside
 * raises Cancel, and release raises OnClick if the pointer never left, otherwise EndDrag outside
 * or Cancel inside. SetCD drives the cooldown mask and plays a ready sound and effect on the
 * change to ready; SetMatirial greys the skill when energy is below cost, and LockSkill adds a
 * lock overlay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class SkillItem : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler {
    Canvas aCanvas;
    public Image skillIcon;
    public Image frame;
    public Image skillIconBg;
    public Image skillNameBg;
    public Text skillName;
    public Text skillCost;
    public Image costBg;
    public Image cdBar;
    public Image mask;
    public Image blueImg;

    public Transform effecfPos;
    private ParticleSystem eff;

    public Transform lockEffect;

    public ParticleSystem effect;

    [System.NonSerialized]
    public int skillId;
    RectTransform rectTrans;
    int cost;
    int nowEnergy;
    public Sprite defultFrame;
    public Sprite skill_nopower_bg;
    public Sprite skill_power_bg;
    public Sprite nameBg1;
    public Sprite nameBg2;

    Outline outLine;

    bool isUsedSkill;
    /// <summary>
    /// Cost text and outline colors for not enough energy (color, OutLineColor) and enough
    /// (color02, OutLineColor02), set in Awake.
    /// </summary>
    Color color;
    Color color02;
    Color OutLineColor;
    Color OutLineColor02;

    public event CzfEvent<SkillItem> OnClick;
    public event CzfEvent<SkillItem, Vector2> StartDrag;
    public event CzfEvent<SkillItem, Vector2> Drag;
    public event CzfEvent<SkillItem, Vector2> EndDrag;
    public event CzfEvent<SkillItem> Cancel;


    public void Load(SkillInfo skillInfo)
    {
        skillId = skillInfo.id;
        int a = System.Convert.ToInt32(skillInfo.Cost);
        cost = a;
        this.skillCost.text = a.ToString();
        skillName.text = skillInfo.name;
        // Re-checks the new cost against the last energy passed to SetMatirial; before any such
        // call nowEnergy is 0.
        SetMatirial(nowEnergy);
        string icon = skillInfo.icon;
        skillIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, icon);
        Hashtable tmp = GamePara.skillTemplate[skillId];
        int quality = HashtableTool.GetVal<int>(tmp, "quality");
        frame.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI, "_" + quality);
        int modelId = HashtableTool.GetVal<int>(tmp, "modelid");
        skillNameBg.sprite = nameBg1;
        // Category 5 hides the icon background and uses nameBg2; every other category uses
        // nameBg1.
        if (HashtableTool.GetVal<int>(tmp, "category") != 5)
        {
            skillNameBg.sprite = nameBg1;
            skillIconBg.gameObject.SetActive(true);
        }
        else
        {
            skillIconBg.gameObject.SetActive(false);
            skillNameBg.sprite = nameBg2;
        }
    }

    private void Awake()
    {
        rectTrans = GetComponent<RectTransform>();
        // Needs a scene object named ACanvas; its worldCamera is used for the hit tests in OnDrag
        // and OnPointerUp.
        aCanvas = GameObject.Find("ACanvas").GetComponent<Canvas>();
        outLine = skillCost.GetComponent<Outline>();
        color = "1A0101FF".HexStringToColor();
        color02 = "FFFFA3FF".HexStringToColor();
        OutLineColor = "FF0000FF".HexStringToColor();
        OutLineColor02 = "572300FF".HexStringToColor();
        eff = effecfPos.Find("ANNL_fx").GetComponent<ParticleSystem>();
    }
    /// <summary>
    /// outed records whether the pointer left the button at any time during this press, lastOuted
    /// whether it was outside at the previous drag event; both reset in OnPointerDown.
    /// </summary>
    bool outed;
    
    bool lastOuted;
    public void OnDrag(PointerEventData eventData)
    {
        // Example: drag events inside, outside, outside, inside give StartDrag, Drag, Cancel;
        // leaving again afterwards gives StartDrag again because lastOuted is false by then.
        bool isIn = RectTransformUtility.RectangleContainsScreenPoint(rectTrans, eventData.position, aCanvas.worldCamera);
        if (!isIn)
        {
            outed = true;
            if (!lastOuted)
            {
                if (StartDrag != null)
                {
                    StartDrag(this,eventData.position);
                }
            }
            else
            {
                if (Drag!=null)
                {
                    Drag(this,eventData.position);
                }
            }
        }
        else
        {
            if (lastOuted && Cancel!=null)
            {
                Cancel(this);
            } 
        }
        lastOuted = !isIn;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
      
        // A press that never left the button counts as a tap, even if it moved within it.
        if (!outed)
        {
            if (OnClick!=null)
            {
                OnClick(this);
            }
            
        }
        else
        {
            // After leaving, the release position decides: outside ends the drag, inside cancels
            // it.
            bool isIn = RectTransformUtility.RectangleContainsScreenPoint(rectTrans, eventData.position, aCanvas.worldCamera);
            if (!isIn)
            {
                if (EndDrag != null)
                {
                    EndDrag(this,eventData.position);
                }
            }
            else
            {
                if (Cancel!=null)
                {
                    Cancel(this);
                }
            }
        }
        transform.DOScale(1, 0.2f);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        outed = false;
        lastOuted = false;
        transform.DOScale(1.1f, 0.2f);
    }

    /// <summary>
    /// Starts true, so a first SetCD call while ready plays nothing; the sound and effect play only
    /// on a change from cooling down to ready.
    /// </summary>
    bool lastCdComplate = true;
    public void SetCD(float current,float max)
    {
        if (current>= max)
        {
            if (mask.gameObject.activeSelf)
            {
                mask.gameObject.SetActive(false);
            }
            if (!lastCdComplate)
            {
                ZSoundTool.instance.PlaySound("skill_ready",ZSoundTool.SoundType.fight);
                effecfPos.gameObject.SetActive(true);
                eff.Play();
            }
            
            lastCdComplate = true;
        }
        else
        {
            if (!mask.gameObject.activeSelf)
            {
                mask.gameObject.SetActive(true);
            }
            lastCdComplate = false;
            effecfPos.gameObject.SetActive(false);
        }
        // Mask fill is the remaining fraction: current 3 of max 10 leaves 0.7 covered.
        mask.fillAmount = 1 - current / max;
    }

    public void SetMagePoint(float current, float max)
    {
        cdBar.fillAmount = current / max;
    }

    public void SetMatirial(int nowEnergy)
    {
        this.nowEnergy = nowEnergy;
        // Cost strictly above energy greys icon and frame; equal energy counts as enough.
        if (cost>nowEnergy)
        {
            costBg.sprite = skill_nopower_bg;
            skillCost.color = color;
            outLine.effectColor = OutLineColor;
            skillIcon.material = ZResTool.instance.uiGray;
            frame.material = ZResTool.instance.uiGray;
        }
        else
        {
            costBg.sprite = skill_power_bg;
            outLine.effectColor = OutLineColor02;
            skillCost.color = color02;
            skillIcon.material = null;
            frame.material = null;
        }
    }

    public void LockSkill(bool isLock)
    {
        if (isLock)
        {
            Debug.Log("技能被封印");
            lockEffect.gameObject.SetActive(true);
            costBg.material = ZResTool.instance.uiGray;
            skillIcon.material = ZResTool.instance.uiGray;
            skillCost.material = ZResTool.instance.uiGray;
        }
        else
        {
            Debug.Log("技能未封印");

            lockEffect.gameObject.SetActive(false);
            skillCost.material = null;
            costBg.material = null;
            // Unlocking restores the icon's grey state from the last energy check.
            skillIcon.material = cost > nowEnergy ? ZResTool.instance.uiGray : null;
        }
    }

    /// <summary>
    /// Quality 1 to 4 map to fixed colors; any other value gets the default color.
    /// </summary>
    Color NameColor(int quality)
    {
        if (quality == 1)
        {
            return "9EC364FF".HexStringToColor();
        }
        if (quality == 2)
        {
            return "498EE4FF".HexStringToColor();
        }
        if (quality == 3)
        {
            return "AA81FFFF".HexStringToColor();
        }
        if (quality == 4)
        {
            return "FFFFA3FF".HexStringToColor();
        }
       return "A7AACEFF".HexStringToColor();
    }
    public void UseSkill()
    {
    }

    public void UnUseSkill()
    {
        effect.gameObject.SetActive(true);
        effect.Play();
    }
}
