/*
 * Inspector references to a rank panel's score, win-rate, win-count, MVP and rank texts and rank
 * image; there is no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentRankWindow : MonoBehaviour
{

    public Text battleScore;

    public Text victoryRate;

    public Text victoryCount;

    public Text mvp;

    public Text currentRankText;

    public Image rankImage;

}
