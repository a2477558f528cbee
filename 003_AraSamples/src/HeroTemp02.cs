/*
 * A hero head cell that keeps its hashtable and roleid, shows the head sprite for that roleid, and
 * raises OnClickHeroTemp with itself when the pointer clicks it. Callers toggle the selection
 * frame with Selected/UnSelected and the greyed look with ChangeGray/UnChangeGray.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class HeroTemp02 : MonoBehaviour,IPointerClickHandler
{
    public Image heroHead;
    public Image heroSelectedFrame;
    public Image heroHeadMask;
    public Text heroLevel;

    [NonSerialized]
    public int roleId;
    [NonSerialized]
    public Hashtable data;
    public event CzfEvent<HeroTemp02> OnClickHeroTemp;
    public void Load(Hashtable data)
    {
        // A null entry only hides the head; data and roleId keep whatever an earlier Load set.
        if (data != null)
        {
            this.data = data;
            this.roleId = HashtableTool.GetVal<int>(data, "roleid", 0);
            heroHead.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, roleId + "");
        }
        else
        {
            heroHead.gameObject.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Nothing happens on click when no handler is subscribed.
        if (OnClickHeroTemp != null)
        {
            OnClickHeroTemp(this);
        }
    }

    public void Selected()
    {
        heroSelectedFrame.gameObject.SetActive(true);
    }

    public void UnSelected()
    {
        heroSelectedFrame.gameObject.SetActive(false);
    }

    public void ChangeGray()
    {
        heroHeadMask.gameObject.SetActive(true);
        heroHead.material = ZResTool.instance.uiGray;
    }

    public void UnChangeGray()
    {
        // Clearing the material to null undoes the uiGray material that ChangeGray set.
        heroHead.material = null;
        heroHeadMask.gameObject.SetActive(false);
    }
}
