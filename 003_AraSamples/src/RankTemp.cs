/*
 * Renders one rank tier from a duanweitb row: icon, name, prestige threshold, daily coin cap,
 * winner gold from arenaprize, and a rate from the first matching prizeguizetb row. The row's
 * height grows with the tier id. Pressing the row shows the buff info image, and releasing it
 * hides the image again.
 */
using PrideNor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RankTemp : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public RectTransform bg;
    public Image rankIcon;
    public Text rankName;
    public Text cupNum;
    public Image Tip;
    public Image enjoyBuffInfo;
    public Text findBaoRate;
    public Text getCoin;
    public Text coinMaxRate;

    /// <summary>
    /// Tier id read from the row, used for the height, the "+" suffix and both prize-table lookups.
    /// </summary>
    private int id;
    public Button btn;
    public Button boxBtn;
    bool isGetAward;

    public void Load(Hashtable data)
    {
        boxBtn.onClick.RemoveListener(OnClickBox);
        boxBtn.onClick.AddListener(OnClickBox);
        id = HashtableTool.GetVal<int>(data, "id", 0);
        //设置container大小
        bg.sizeDelta = new Vector2(102, 460-(7-id) * 30);
        // weiwang is a '~'-separated range, and only its first value drives the icon and label.
        int[] weiwang = ZMethodTool.Split<int>(HashtableTool.GetVal<string>(data, "weiwang", null), '~');
        rankIcon.sprite = ZResTool.instance.GetRankIcon(weiwang[0]);
        rankIcon.SetNativeSize();
        rankName.text = HashtableTool.GetVal<string>(data, "name", null);

        coinMaxRate.text = HashtableTool.GetVal<int>(data, "daymaxcoin", 0).ToString();
        // Only id 7 shows its lower bound with a trailing "+".
        if (id == 7)
        {
            cupNum.text = weiwang[0] + "+";
        }
        else
        {
            cupNum.text = weiwang[0].ToString();
        }

        getCoin.text = (HashtableTool.GetVal<int>(GamePara.arenaprize[id], "winnergetgold", 0) ).ToString();

        Dictionary<int, Hashtable>.ValueCollection valueCols = GamePara.prizeguizetb.Values;
        foreach (var item in valueCols)
        {
            if (HashtableTool.GetVal<int>(item, "arenalv", 0) == id)
            {
                // Uses the first prizeguizetb row whose arenalv equals id, shown as
                // (onerate-1)*100. For example, 1.25 gives "25%". If no row matches, the text is
                // left unchanged.
                findBaoRate.text = (HashtableTool.GetVal<float>(item, "onerate", 0f) - 1) * 100 + "%";
                break;
            }
        }
    }

    void OnClickBox()
    {
        ZSoundTool.instance.PlaySound("dialog_open", ZSoundTool.SoundType.ui);
        ZUITool.instance.DialogOpen("功能未开放");
    }

    void OpenInfo()
    {
        enjoyBuffInfo.gameObject.SetActive(true);
    } 

    void CloseInfo()
    {
        enjoyBuffInfo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Together with OnPointerUp, this shows the info image only while the pointer is held down on
    /// the row.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        OpenInfo();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        CloseInfo();
    }
}
