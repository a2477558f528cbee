/*
 * Shows one castle skin tile whose sprite is named by the castle id, drawn with the gray UI
 * material when there is no data. A click only raises OnClickCastelSkinTemp with this tile, and
 * the listener calls Selected or UnSelected.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;


public class CastleSkinTemp : MonoBehaviour, IPointerClickHandler
{
    public event CzfEvent<CastleSkinTemp> OnClickCastelSkinTemp;

    public Image castleSkin;
    public Image SelectedFrame;

    [System.NonSerialized]
    public int castelId;
    [System.NonSerialized]
    public Hashtable data;
    
    public void Load(int castelId, Hashtable data)
    {
        this.data = data;
        this.castelId = castelId;
        castleSkin.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, castelId + "");

        if (data != null)
        {
            castleSkin.material = null;
        }
        else
        {
            castleSkin.material = ZResTool.instance.uiGray;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClickCastelSkinTemp != null)
        {
            OnClickCastelSkinTemp(this);
        }
    }

    public void Selected()
    {
        ZSoundTool.instance.PlaySound("buttonToggle_click", ZSoundTool.SoundType.ui);
        if (SelectedFrame != null)
        {
            SelectedFrame.gameObject.SetActive(true);
        }
        // Grows to 1.2 and, as that tween starts, moves to local y -54. UnSelected goes back to
        // scale 1 and y -74, both over 0.6 s.
        transform.DOScale(Vector3.one * 1.2f, 0.6f).OnStart(() =>
        {
            transform.DOLocalMoveY(-54f, 0.6f);
        });
    }

    public void UnSelected()
    {
        if (SelectedFrame != null)
        {
            SelectedFrame.gameObject.SetActive(false);
        }
        transform.DOScale(Vector3.one, 0.6f).OnStart(() =>
        {
            transform.DOLocalMoveY(-74f, 0.6f);
        });
    }
}
