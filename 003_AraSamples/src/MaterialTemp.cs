/*
 * Shows one material cost entry: the amount as text, plus an icon and display name chosen by the
 * material key.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 材料碎片模板
/// </summary>
public class MaterialTemp : MonoBehaviour
{
    public Image costIcon;
    public Text costName;
    public Text costNum;

    public void Load(string name, int num)
    {
        costNum.text = num.ToString();
        // Only "tu", "shui" and "huo" have their own cases. Any other key, including null, falls
        // to the default and shows the cost4 icon with the fourth element name.
        switch (name)
        {
            case "tu":
                costIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI, "cost1");
                costName.text = "土元素精粹";
                break;

            case "shui":
                costIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI, "cost2");
                costName.text = "水元素精粹";
                break;

            case "huo":
                costIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI, "cost3");
                costName.text = "火元素精粹";
                break;

            default:
                costIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI, "cost4");
                costName.text = "风元素精粹";
                break;
        }
    }
}
