/*
 * Holds one life slot's background and heart image; PlayerTemp01 toggles the heart.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifeBlueTemp : MonoBehaviour {
    public Image lifeBg;
    public Image blueHeart;
}
