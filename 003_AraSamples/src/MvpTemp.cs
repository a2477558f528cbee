/*
 * KDA display for the MVP badge, formatted to one decimal, e.g. 4 as "4.0".
 */
using UnityEngine;
using UnityEngine.UI;
public class MvpTemp : MonoBehaviour
{

    public Text mvpPiont;


    public void Load(float kda)
    {
        mvpPiont.text = kda.ToString("F1");

    }
}
