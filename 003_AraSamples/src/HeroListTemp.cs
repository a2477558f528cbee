/*
 * Shows one hero card. Load sets the painting, background and name from the role id, then switches
 * between an owned layout when data is given and a locked layout when data is null. Clicks only
 * raise OnClick with this card and leave the response to the listener.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HeroListTemp : MonoBehaviour,IPointerClickHandler
{
    public event CzfEvent<HeroListTemp> OnClick;

    public Image heroPainting;
    public Image bg1;
    public Image bg2;
    public Text heroName;
    public Text heroLevel;
    public Image getHeroConditionBg;
    public Text getHeroCondition;
    public Image joinWarTipImg;

    [System.NonSerialized]
    public Hashtable data;
    [System.NonSerialized]
    public int roleId;

    public void Load(int roleId, Hashtable data)
    {
        this.data = data;
        this.roleId = roleId;
        heroPainting.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.HeroList, roleId + "");
        bg1.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.HeroList, "bg" + roleId + "");
        heroName.text = HashtableTool.GetVal<string>(GamePara.roleTemplate[roleId], "name").ToString();

        // The current formation's roleid decides whether an owned card shows the join-war tip.
        var userFormation = ZUserData.instance.GetCurrentFormation();
        var userRoleId = HashtableTool.GetVal<int>(userFormation, "roleid");

        // Owned: level text "Lv.N", painting and bg1 shown, bg2 hidden. Locked: painting, level,
        // tip and bg1 hidden, bg2 shown. The condition background is hidden either way, and the
        // sprites above are assigned even when hidden.
        if (data != null)
        {
            heroLevel.text = "Lv." + HashtableTool.GetVal<int>(data, "lv");
            heroPainting.material = null;
            heroPainting.gameObject.SetActive(true);
            getHeroConditionBg.gameObject.SetActive(false);
            bg2.gameObject.SetActive(false);
            bg1.gameObject.SetActive(true);
            heroLevel.gameObject.SetActive(true);

            if (userRoleId == roleId)
            {
                joinWarTipImg.gameObject.SetActive(true);
            }
            else
            {
                joinWarTipImg.gameObject.SetActive(false);
            }
        }
        else
        {
            joinWarTipImg.gameObject.SetActive(false);
            heroLevel.gameObject.SetActive(false);
            heroPainting.gameObject.SetActive(false);
            getHeroConditionBg.gameObject.SetActive(false);
            bg1.gameObject.SetActive(false);
            bg2.gameObject.SetActive(true);
            heroLevel.gameObject.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClick != null)
        {
            OnClick(this);
        }
    }
}
