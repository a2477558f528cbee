/*
 * Shows a kill notice with the victim (role01) and killer (role02) names and head sprites,
 * animates it with DOTween and hides it three seconds later. Awake records the rest positions of
 * the kill banner and the victim head. Each Load first kills any running tweens and stops the
 * pending hide coroutine, so a new kill restarts the sequence from those positions. When both
 * roles are the same object, names and sprites are still updated but the show, animation and hide
 * are not started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class KillPlayerTipUI : MonoBehaviour {

    public Image killerHead;
    public Image victimHead;
    public Image killerHeadBg;
    public Image victimHeadBg;
    public Image killRedLine;
    public Image killFontBg;
    public Image killFontImg;
    public Image killOverImg;
    public Text killerName;
    public Text victimName;
    Vector3 pos;
    Vector3 pos02;
    Tweener aAnimation;
    Tweener bAnimation;
    Tweener cAnimation;
    Coroutine ieHidTipUI;
    private void Awake()
    {
        pos = killFontBg.transform.localPosition;
        pos02 = victimHeadBg.transform.localPosition;
        
    }
    public void Load(RoleController role01, RoleController role02)
    {
        if (aAnimation != null)
        {
            aAnimation.Kill();
        }
        if (bAnimation != null)
        {
            bAnimation.Kill();
        }
        if (cAnimation != null)
        {
            cAnimation.Kill();
        }
        if((this!=null) && (this.gameObject != null) && (ieHidTipUI != null))
        {
            StopCoroutine(ieHidTipUI);
        }
        victimName.text = role01.accountName;
        killerName.text = role02.accountName;
        victimHead.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, role01.roleId.ToString());
        killerHead.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, role02.roleId.ToString());
        victimHeadBg.SetNativeSize();
        killerHeadBg.SetNativeSize();
        if (role01 != role02)
        {
            transform.gameObject.SetActive(true);
            killFontBg.transform.localPosition = pos;
            victimHeadBg.transform.localPosition = pos02;
            killFontImg.gameObject.SetActive(false);
            killOverImg.gameObject.SetActive(false);
            killRedLine.fillAmount = 0;
            // The banner slides 112 units right over 0.3 s while the victim head slides 220 over
            // 0.2 s; only when the head arrives does the red line fill over 0.2 s and the kill
            // text appear.
            aAnimation = killFontBg.transform.DOLocalMoveX(pos.x + 112, 0.3f);
            bAnimation = victimHeadBg.transform.DOLocalMoveX(pos02.x + 220, 0.2f).OnComplete(()=> {
                cAnimation = killRedLine.DOFillAmount(1, 0.2f);
                killFontImg.gameObject.SetActive(true);
             });

            ieHidTipUI = StartCoroutine(HidTipUI());
        }
    }


    IEnumerator HidTipUI()
    {
        yield return new WaitForSeconds(3);
        transform.gameObject.SetActive(false);
    }
}
