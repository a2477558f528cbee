/*
 * Shows an icon from the skill atlas with a cooldown mask over it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopMargeTemp : MonoBehaviour {

    public Image margeIcon;
    public Image maskCD;

	public void Load(string margeName) {
        margeIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, margeName);   
    }

    public void SetCD(float currentCD) {
        // Fill is 1 - 1/currentCD: 4 gives 0.75 and 1 gives 0.
        maskCD.fillAmount = 1 - 1 / currentCD;
    }
}
