/*
 * Clickable hero portrait that shows a role's icon and level. Clicks raise OnClick with this
 * portrait, and Selected/UnSelected toggle the frame and background together.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class HeroHeadTemp : MonoBehaviour,IPointerClickHandler
{
    public Image heroHeadBg;
    public Image heroHeadIcon;
    public Image heroHeadFrame;
    public Text heroLvLabel;

    /// <summary>
    /// Set only at runtime by Load and not saved with the prefab.
    /// </summary>
    [System.NonSerialized]
    public int roleId;
    [System.NonSerialized]
    public int heroLv;

    public event CzfEvent<HeroHeadTemp> OnClick;

    public void Load(int roleId, int roleLv)
    {
        this.roleId = roleId;
        this.heroLv = roleLv;
        heroHeadIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, roleId.ToString());
        heroLvLabel.text = roleLv + "级";

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Skipped when there are no subscribers, since raising a null event throws.
        if (OnClick != null)
        {
            OnClick(this);
        }
    }

    public void Selected()
    {
        heroHeadFrame.gameObject.SetActive(true);
        heroHeadBg.gameObject.SetActive(true);
    }
    public void UnSelected()
    {
        heroHeadFrame.gameObject.SetActive(false);
        heroHeadBg.gameObject.SetActive(false);
    }



}
