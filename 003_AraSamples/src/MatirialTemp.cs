/*
 * Shows one upgrade material's cost and tints the label by whether the user holds enough of it.
 * Awake caches the label's Outline, which Enough and UnEnough recolour, so Load must run after
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatirialTemp : MonoBehaviour
{
    public Image matirial;
    public Text costLabel;

    [System.NonSerializedAttribute]
    public int cost;
    private int userHaveCost;
    private Outline outLine;
	void Awake()
	{
        this.outLine = costLabel.GetComponent<Outline>();
	}

    public void Load(int index,int cost)
    {
        this.cost = cost;
        costLabel.text = cost.ToString();
        matirial.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI, "cost" + (index + 1));
        // Index 0 reads di, 1 shui, 2 huo, and any other index feng, with missing totals read as
        // 0.
        if (index == 0)
        {
            userHaveCost =ZUserData.instance.GetUser().GetVal<int>("di",0);
        }
        else if(index ==1)
        {
            userHaveCost = ZUserData.instance.GetUser().GetVal<int>("shui", 0);
        }
        else if (index == 2)
        {
            userHaveCost = ZUserData.instance.GetUser().GetVal<int>("huo", 0);
        }
        else
        {
            userHaveCost = ZUserData.instance.GetUser().GetVal<int>("feng", 0);
        }
        // Equal counts as enough: a cost of 5 with 5 held calls Enough.
        if (userHaveCost >= cost)
            Enough();
        else
            UnEnough();
    }

    public void Enough()
    {
        costLabel.color = ZMethodTool.HexStringToColor("FFFFFFFF");
        outLine.effectColor = ZMethodTool.HexStringToColor("1B2130FF");
    }

    public void UnEnough()
    {
        costLabel.color = ZMethodTool.HexStringToColor("FF3615FF");
        outLine.effectColor = ZMethodTool.HexStringToColor("400900FF");
    }
}
