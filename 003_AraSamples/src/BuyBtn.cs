/*
 * Fills one shop purchase button from a shop table row and re-raises its clicks as an OnClick
 * event that carries the button itself. Load reads id, price, price type and name, picks the
 * currency icon by price type and binds the click handler.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 购买按钮
/// </summary>
public class BuyBtn : MonoBehaviour
{
    public Button buyBtn;
    public Text buyTypeName;
    public Image moneyIcon;
    public Text buyPrice;

    [NonSerialized]
    public int shopId;
    [NonSerialized]
    public int price;
    [NonSerialized]
    public int pricetype;

    public event CzfEvent<BuyBtn> OnClick;

    public void Load(Hashtable shop)
    {
        shopId = HashtableTool.GetVal<int>(shop, "id", 0);
        int price = HashtableTool.GetVal<int>(shop, "price", 0);
        int pricetype = HashtableTool.GetVal<int>(shop, "pricetype", 0);
        this.pricetype = pricetype;
        string name = HashtableTool.GetVal<string>(shop, "name", null);
        this.price = price;

        // Price type 1 gets one global atlas icon; every other value, including a missing entry
        // read as 0, gets the other.
        if (pricetype == 1)
        {
            moneyIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.global, "30");
        }
        else
        {
            moneyIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.global, "32");
        }
        buyTypeName.text = name;
        buyPrice.text = price.ToString();

        // Removing before adding means repeated Load calls keep a single handler, so one click
        // raises OnClick once.
        buyBtn.onClick.RemoveListener(OnClickBuyBtn);
        buyBtn.onClick.AddListener(OnClickBuyBtn);
    }

    private void OnClickBuyBtn()
    {
        if (OnClick != null)
        {
            OnClick(this);
        }
    }
}
