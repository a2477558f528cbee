/*
 * Shows a random sprite from bgs via FightController.Rand, and shows or hides secondSprite per
 * hasSecond at that index when both exist.
 */
using UnityEngine;

public class RandomBG : MonoBehaviour
{
    public GameObject secondSprite;
    public Sprite[] bgs;
    public bool[] hasSecond;
    void Start()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        int num = FightController.Rand(0, bgs.Length);
        sr.sprite = bgs[num];
        if (hasSecond != null && hasSecond.Length > num && secondSprite != null)
        {
            secondSprite.SetActive(hasSecond[num]);
        }
    }
    // Update is called once per frame
    void Update()
    {
    }
}
