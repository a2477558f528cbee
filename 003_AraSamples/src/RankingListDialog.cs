/*
 * Shows the leaderboard dialog by activating it and passing the list data to btn1Panel; the back
 * button hides it again.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 排行榜界面
/// </summary>
public class RankingListDialog : MonoBehaviour
{
    public Button backBtn;
    public Btn1Panel btn1Panel;
    private ButtonTemp1 currentBtn;

    public void OpenDialog(List<Hashtable> datas)
    {
        this.transform.gameObject.SetActive(true);
        Load(datas);
    }

    //进入，加载信息面板
    public void Load(List<Hashtable> datas)
    {
        btn1Panel.Load(datas);
        // Removing before adding keeps exactly one CloseDialog listener across repeated opens.
        backBtn.onClick.RemoveListener(CloseDialog);
        backBtn.onClick.AddListener(CloseDialog);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void CloseDialog()
    {
        this.transform.gameObject.SetActive(false);
        ZSoundTool.instance.PlaySound("button_click02", ZSoundTool.SoundType.ui);
    }

}
