/*
 * Drives a skill button that fills with energy. Load reads the skill's icon and name from its
 * config, creates the ready effect once and resets progress with SetCD(0, needAnger). SetCD grays
 * or ungrays the icon and frame, sets the mask fill, toggles the effects and sets the flag that
 * lets OnPointerDown raise OnClick only when fully charged. SetCD uses the effect made in Load, so
 * Load must run first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;
using WelviTor;

public class SkillUnique : MonoBehaviour, IPointerDownHandler {

    public event CzfEvent<SkillUnique> OnClick;

    public Image skillBg;
    public Image skillIcon;
    public Text skillName;

    public Image mask;
    public Image frame;

    public Transform effecfPos;
    public ParticleSystem addEnergyEff;

    bool canClick;
    UIParticalEffect effect;
    public Transform effectBg;

    [HideInInspector]
    public int skillID;

    public void Load(int skillId) {
        skillID = skillId;

        Hashtable skillConfig = GamePara.GetSkillConfig(skillId);
        string icon = HashtableTool.GetVal<string>(skillConfig, "icon");
        skillName.text = HashtableTool.GetVal<string>(skillConfig, "name");
        skillIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, icon);
        // Created only on the first Load, so loading another skill reuses it.
        if (effect == null) {
            effect = ZResTool.instance.CreateFightEffect("ANNL01_fx", effecfPos, effecfPos.position, 10);
            effect.Stop();
        }
        SetCD(0, GamePara.needAnger);
    }

    public void SetCD(float current, float max) {
        CanvasGroup canvasGroup = this.GetComponent<CanvasGroup>();
        if (current >= max) {
            // The effect and sound fire only on the change from not ready to ready, not on every
            // call while full.
            if (!canClick) {
                effect.Play();
                ZSoundTool.instance.PlaySound("bigSkill",ZSoundTool.SoundType.fight);
            }
            canClick = true;
            skillIcon.material = null;
            frame.material = null;
            // effectBg and the charging effect show only when there is no CanvasGroup or its alpha
            // is at least 0.99, so a faded button hides them.
            if (canvasGroup == null || canvasGroup.alpha >= 0.99f) {
                effectBg.gameObject.SetActive(true);
            } else {
                effectBg.gameObject.SetActive(false);
            }

        } else {
            if (canClick) {
                effect.Stop();
            }
            canClick = false;
            skillIcon.material = ZResTool.instance.uiGray;
            frame.material = ZResTool.instance.uiGray;
            effectBg.gameObject.SetActive(false);
        }
        if (current >= max) {
            mask.fillAmount = 0;
            if (addEnergyEff.gameObject.activeSelf) {
                addEnergyEff.gameObject.SetActive(false);
                addEnergyEff.Stop();
            }
        } else {
            // Fill is the charged fraction, so 30 of 100 gives 0.3; once full it is 0.
            mask.fillAmount = current / max;
            if (canvasGroup == null || canvasGroup.alpha >= 0.99f) {
                // Starting only when inactive keeps repeated calls from restarting the particles.
                if (!addEnergyEff.gameObject.activeSelf) {
                    addEnergyEff.gameObject.SetActive(true);
                    addEnergyEff.Play();
                }
            } else {
                addEnergyEff.gameObject.SetActive(false);
                addEnergyEff.Stop();
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        // Reacts on press rather than release, and ignores presses while not charged.
        if (canClick) {
            if (OnClick != null) {
                OnClick(this);
            }
        }
        return;
    }
}
