/*
 * Shows one life slot by swapping imgLife between the on and off sprites and recording the state
 * in the Inspector-hidden isLive.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifeItem : MonoBehaviour {
    public Sprite imgLifeOn;
    public Sprite imgLifeOff;
    public Image imgLife;
    [HideInInspector]
    public bool isLive = true;

    public void SetIsLive(bool isLive)
    {
        this.isLive = isLive;
        if (isLive)
        {
            imgLife.sprite = imgLifeOn;
        }
        else
        {
            imgLife.sprite = imgLifeOff;
        }
    }
}
