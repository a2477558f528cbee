using UnityEngine;
using UnityEngine.UI;

public class VipPKWindow : MonoBehaviour
{
    public Text battleScore;  //战斗力
    public Text victoryRate;  //胜率
    public Text victoryCount; //胜场
    public Text mvp;  //mvp次数
    public Text ranking; //排名


}
