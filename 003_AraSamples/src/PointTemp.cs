/*
 * KDA display for non-MVP players, formatted to one decimal, e.g. 2 as "2.0".
 */
using UnityEngine;
using UnityEngine.UI;

public class PointTemp : MonoBehaviour
{

    public Text point;


    public void Load(float kda)
    {
        point.text = kda.ToString("F1");
    }

}
