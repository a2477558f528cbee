/*
 * Fills one leaderboard row's rank, name and score Text fields from a single hashtable of player
 * data.
 */
using PrideNor;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FamousOneTemp : MonoBehaviour
{
    /// <summary>
    /// 排名
    /// </summary>
    public Text rankingLabel;
    /// <summary>
    /// 玩家名称
    /// </summary>
    public Text playerName;
    /// <summary>
    /// 积分
    /// </summary>
    public Text point;

    public void Load(Hashtable data)
    {
        // The rank shown comes from the lastranking key. Both numbers are turned into text, and
        // the name is assigned exactly as read.
        int ranking = HashtableTool.GetVal<int>(data, "lastranking", 0);
        int score= HashtableTool.GetVal<int>(data, "score", 0);
        playerName.text = HashtableTool.GetVal<string>(data, "name",null);
        point.text = score.ToString();
        rankingLabel.text = ranking.ToString();
    }
}
