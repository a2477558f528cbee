using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 公会排名信息
/// </summary>
public class GongHuiTemp : TempBase
{
    public Text rankingLabel;//排名
    public Image unChangeRankIcon;//排名

    public Image changeRankIcon;//排名
    public Text rankChangeNum;//升降排变化了的排名

    public Image gongHuiIcon;//公会图标
    public Text gongHuiName;//公会名
    public Text gongHuiLevel;//公会等级

    public Text leaderName;//会长名
    public Text sumPoint;

    public void Load()
    {

    }
}
