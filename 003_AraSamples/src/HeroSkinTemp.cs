/*
 * Shows one hero skin thumbnail. Load sets the portrait from the NewHead02 atlas by roleId,
 * applying the shared gray material when data is null and clearing it otherwise. Selected and
 * UnSelected toggle the optional frame and tween the scale to 1.2 or 1, starting the move to local
 * y -64 or -74 when the scale tween starts. Clicks go to OnClickHeroSkinTemp subscribers.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class HeroSkinTemp :  MonoBehaviour, IPointerClickHandler
{
    public event CzfEvent<HeroSkinTemp> OnClickHeroSkinTemp;

    public Image heroSkin;
    public Image SelectedFrame;

    [System.NonSerialized]
    public int roleId;
    [System.NonSerialized]
    public Hashtable data;

    public void Load(int roleId, Hashtable data)
    {
        this.data = data;
        this.roleId = roleId;
        heroSkin.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, roleId.ToString());

        if (data != null)
        {
            heroSkin.material = null;
        }
        else
        {
            heroSkin.material = ZResTool.instance.uiGray;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClickHeroSkinTemp != null)
        {
            OnClickHeroSkinTemp(this);
        }
    }

    public void Selected()
	{
		ZSoundTool.instance.PlaySound("buttonToggle_click",ZSoundTool.SoundType.ui);
		// SelectedFrame may be left unassigned, so both toggles check it first.
		if (SelectedFrame != null)
			SelectedFrame.gameObject.SetActive (true);

		transform.DOScale (Vector3.one * 1.2f, 0.3f).OnStart (() => {
			transform.DOLocalMoveY (-64, 0.3f);
		});
	}
	
	public void UnSelected()
	{
		if (SelectedFrame != null)
			SelectedFrame.gameObject.SetActive (false);
		transform.DOScale (Vector3.one, 0.3f).OnStart (() => {
			transform.DOLocalMoveY (-74, 0.3f);
		});
	}
}
