using UnityEngine;
using UnityEngine.UI;

//会长信息
public class LeaderTemp : MonoBehaviour
{
    public Text rankingLabel;//会长排名
    public Image unChangeRankIcon;//会长排名

    public Image changeRankIcon;//会长排名
    public Text rankChangeNum;//会长排名

    public Image playerHead; //会长头像
    public Text playerName;//会长名

    public Text gongHuiName;//会长公会名

    public Image duanWeiIcon;//会长段位图标
    public Text point;//积分统计数值:胜场数，排名的依据

    public Text winRate;//胜率
    public Text winsCount;//连胜数

    public void Load()
    { }
}
