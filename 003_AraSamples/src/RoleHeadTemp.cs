/*
 * A clickable role head on the score sheet: Load sets the head sprite from the role id, Select
 * hides the dimming mask and UnSelect shows it, and a click raises OnClick with this head.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class RoleHeadTemp : MonoBehaviour, IPointerClickHandler {

    public Image head;
    public Image headBg;
    public Image mask;
    [System.NonSerialized]
    public int index;
    public event CzfEvent<RoleHeadTemp> OnClick;
    public void Load(int roleId)
    {
        head.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, roleId.ToString());
    }

    public void Select()
    {
        
        mask.gameObject.SetActive(false);
    }

    public void UnSelect()
    {
        mask.gameObject.SetActive(true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClick!=null)
        {
            OnClick(this);
        }
    }

}
