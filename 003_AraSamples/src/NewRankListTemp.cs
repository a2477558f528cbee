/*
 * Fills one leaderboard row from a Hashtable. The rank sets the row text and picks a background
 * stripe by parity. The prestige value is shown as points and used to look up the tier name and
 * icon. The head sprite falls back to a fixed default id when none is given.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 列表中玩家的信息
/// </summary>
public class NewRankListTemp : TempBase
{
    public Image bg;//底图

    public Image playerHead;//玩家头像
    public Text playerName;//玩家名

    public Image duanWeiIcon;//玩家段位图标
    public Text point;//积分统计数值:胜场数，排名的依据

    public Text rankNum;//玩家排名
    public Text rankName;//玩家排名

    public Sprite singleIndex;//底图条纹
    public Sprite doubelIndex;//底图条纹

    public override void Load(object obj)
    {
        base.Load(obj);
        Hashtable data = (Hashtable)obj;
        //rank: 当前排名
        int rank = HashtableTool.GetVal<int>(data, "rank");
        rankNum.text = "No." + rank;
        //底图
        if (rank % 2 == 0)
        {
            this.bg.sprite = this.doubelIndex;
        }
        else
        {
            this.bg.sprite = this.singleIndex;
        }
        //name: 玩家姓名
        playerName.text = HashtableTool.GetVal<String>(data, "name");
        //weiweng: 威望值（段位）（由段位id变为威望值）
        int weiweng = HashtableTool.GetVal<int>(data, "weiwang");
        // The same weiwang value is both shown as points and used as the key for the tier config.
        Hashtable dataRank = GamePara.GetDuanWeiConfig(weiweng);
        point.text = weiweng.ToString();
        rankName.text = HashtableTool.GetVal<String>(dataRank, "name");
        duanWeiIcon.sprite = ZResTool.instance.GetRankIcon(dataRank);
        duanWeiIcon.SetNativeSize();
        //head: 头像
        String head = HashtableTool.GetVal<String>(data, "head");
        // An empty or missing head falls back to a fixed id.
        if (String.IsNullOrEmpty(head))
        {
            head = "100006";
        }
        playerHead.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.PlayerHead, head);
    }

}
