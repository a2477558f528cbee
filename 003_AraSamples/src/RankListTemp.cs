/*
 * Fills one ranking-list row from a hashtable: head, guild, name, score and win rate. It also
 * shows a rank-change indicator that compares ranking with lastranking, and a corner badge for the
 * top three.
 */
using PrideNor;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RankListTemp : TempBase
{
    /// <summary>
    /// 玩家头像
    /// </summary>
    public Image playerHead;
    /// <summary>
    /// 玩家名称
    /// </summary>
    public Text playerName;
    /// <summary>
    /// 公会名称
    /// </summary>
    public Text gongHuiName;
    /// <summary>
    /// 段位图标
    /// </summary>
    public Image duanWeiIcon;
    /// <summary>
    /// 威望
    /// </summary>
    public Text point;
    /// <summary>
    /// 胜率
    /// </summary>
    public Text winRate;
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
    /// 排名角标
    /// </summary>
    public Image tip;

    /// <summary>
    /// Baseline for rows with no previous rank, where the change shown is id minus ranking. For
    /// example, a ranking of 15 shows 185 in green.
    /// </summary>
    int id=200;
    public override void Load(object obj)
    {
        base.Load(obj);
        // obj must be a Hashtable; any other type makes this cast throw.
        Hashtable data = (Hashtable)obj;

        string head = HashtableTool.GetVal<string>(data, "head", null);
        int score = HashtableTool.GetVal<int>(data, "score", 0);
        int ranking = HashtableTool.GetVal<int>(data, "ranking", 0);
        int lastRanking = HashtableTool.GetVal<int>(data, "lastranking", 0);
        int sum = HashtableTool.GetVal<int>(data, "sum", 0);
        int win = HashtableTool.GetVal<int>(data, "win", 0);
        playerHead.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, head);
        gongHuiName.text = HashtableTool.GetVal<string>(data, "duchyname", null);
        playerName.text = HashtableTool.GetVal<string>(data, "name", null);
        point.text = score.ToString();
        // The win rate is win*100/sum to one decimal. For example, 37 wins out of 50 gives
        // "74.0%"; a sum of 0 gives "0.0%" without dividing.
        winRate.text =( sum > 0 ? ((float)win * 100) / sum : 0f).ToString("F1") + "%";
        rankingLabel.text = ranking.ToString();
        // A lastranking of 0, including a missing key, is treated as a new entry rather than a
        // real previous rank.
        if (lastRanking == 0)
        {
            unChangeRankIcon.gameObject.SetActive(false);
            changeRankIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewGlobal,"324");
            rankChangeNum.text =( id- ranking).ToString();
            rankChangeNum.color = Color.green;
        }
        else if (ranking == lastRanking)
        {
            unChangeRankIcon.sprite= ZResTool.instance.GetSprite(ZResTool.AtlasType.NewGlobal, "325");
            changeRankIcon.gameObject.SetActive(false);
        }
        else if (ranking > lastRanking)
        {
            unChangeRankIcon.gameObject.SetActive(false);

            changeRankIcon.sprite= ZResTool.instance.GetSprite(ZResTool.AtlasType.NewGlobal, "323");
            rankChangeNum.text = (ranking - lastRanking).ToString();
            rankChangeNum.color = Color.red;
        }
        else
        {
            // Otherwise the row rose. For example, last 8 and now 5 shows 3 in green with sprite
            // 324.
            unChangeRankIcon.gameObject.SetActive(false);
            changeRankIcon.sprite= ZResTool.instance.GetSprite(ZResTool.AtlasType.NewGlobal, "324");
            rankChangeNum.text = (lastRanking - ranking).ToString();
            rankChangeNum.color = Color.green;
        }
        // Ranks 1 to 3 get sprites "01" to "03". A ranking of 0 or below also passes this test but
        // matches no branch, so the tip stays visible with its previous sprite.
        if (ranking < 4)
        {
            tip.transform.gameObject.SetActive(true);
            if (ranking == 1)
            {
                tip.sprite= ZResTool.instance.GetSprite(ZResTool.AtlasType.NewGlobal, "01");
            }
            else if (ranking == 2)
            {
                tip.sprite= ZResTool.instance.GetSprite(ZResTool.AtlasType.NewGlobal, "02");

            }
            else if (ranking == 3)
            {
                tip.sprite= ZResTool.instance.GetSprite(ZResTool.AtlasType.NewGlobal, "03");
            }
        }
        else
        {
            tip.transform.gameObject.SetActive(false);
        }

    }
}
