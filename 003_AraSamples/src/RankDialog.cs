/*
 * Shows the rank-tier table as a pop-up. OpenDialog activates and scales up the panel, then Load
 * rebuilds one RankTemp row per GamePara.duanweitb entry. Both the backdrop and the back button
 * scale the panel down and deactivate it.
 */
using PrideNor;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankDialog : MonoBehaviour
{
    public RankTemp rankTemp;
    public RectTransform tempsPos;
    public RectTransform dialog;
    public Button selfBtn;
    public Button backBtn;

    public void Load()
    {
        // Old rows are cleared first, so reopening does not stack duplicates; rows follow the
        // dictionary's value order.
        TrasformTool.ClearChildren(tempsPos);
        Dictionary<int, Hashtable>.ValueCollection values = GamePara.duanweitb.Values;
        foreach (var item in values)
        {
            RankTemp temp = UnityEngine.Object.Instantiate(rankTemp);
            temp.Load(item);
            temp.transform.SetParent(tempsPos, false);
        }
        selfBtn.onClick.RemoveListener(OnClickMask);
        selfBtn.onClick.AddListener(OnClickMask);
        backBtn.onClick.RemoveListener(OnClickMask);
        backBtn.onClick.AddListener(OnClickMask);
    }

    void OnClickMask()
    {
        ZSoundTool.instance.PlaySound("dialog_close", ZSoundTool.SoundType.ui);
        // The GameObject is deactivated only once the shrink tween finishes.
        dialog.DOScale(Vector3.zero, 0.3f).OnComplete(delegate
        {
            transform.gameObject.SetActive(false);
        });
    }

    public void OpenDialog()
    {
        ZSoundTool.instance.PlaySound("dialog_open", ZSoundTool.SoundType.ui);
        transform.gameObject.SetActive(true);
        // Killing a running close tween stops its OnComplete from deactivating the dialog just
        // reopened.
        dialog.DOKill();
        dialog.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        Load();
    }
}
