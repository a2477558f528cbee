using PrideNor;
using UnityEngine;
using UnityEngine.UI;

public class GongHuiActiveTemp : TempBase
{
    /// <summary>
    /// 排名
    /// </summary>
    public Text rankingLabel;
    /// <summary>
    /// 排名不变图标
    /// </summary>
    public Image unChangeRankIcon;
    /// <summary>
    /// 排名上升，下降的图标
    /// </summary>
    public Image changeRankIcon;
    /// <summary>
    /// 排名变动数
    /// </summary>
    public Text rankChangeNum;

    /// <summary>
    /// 公会图标
    /// </summary>
    public Image gongHuiIcon;
    /// <summary>
    /// 公会名称
    /// </summary>
    public Text gongHuiName;
    /// <summary>
    /// 公会会长
    /// </summary>
    public Text leaderName;
    /// <summary>
    /// 公会等级
    /// </summary>
    public Text gongHuiLevel;
    /// <summary>
    /// 会员数量
    /// </summary>
    public Text memberCount;
    /// <summary>
    /// 总积分
    /// </summary>
    public Text sumPointLabel;
    /// <summary>
    /// 是否支持战争
    /// </summary>
    public Text surportLabel;

    public void Load()
    {

    }
}
