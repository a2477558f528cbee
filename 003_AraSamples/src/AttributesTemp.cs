/*
 * Fills one attribute row of a UI list: an icon chosen from the attribute name, the current value,
 * and an optional signed difference to a next value, which is shown with a highlight background
 * and a particle effect. Load does all of this on each call and can be called again to refresh the
 * row. It relies on the text references cached in Awake. BgByIndex picks an alternating row
 * background, and GetLength adds up the widths and offsets of the three texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttributesTemp : MonoBehaviour
{
    public Image icon;
    public Text attriburteName;
    public Text attriburteValue;
    public Text attriburteUpValue;
    public Image defaultBg;
    public Image showNextDataBg;
    public Sprite singleIndexBg;
    public Sprite doubleIndexBg;

    private RectTransform nameRect;
    private RectTransform valRect;
    private RectTransform upValRect;

    public ParticleSystem eff;

    void Awake()
    {
        nameRect = attriburteName.GetComponent<RectTransform>();
        valRect = attriburteValue.GetComponent<RectTransform>();
        upValRect = attriburteUpValue.GetComponent<RectTransform>();
    }

    public void Load(string name, string val, string upVal)
    {
        // Stopped first so a row reused for another attribute doesn't keep playing the effect; it
        // restarts below only if a difference is shown.
        eff.Stop();

        attriburteName.text = name;
        // Cleared before parsing, so equal values or an upVal in none of the three formats leave
        // it empty and hide the highlight further down.
        attriburteUpValue.text = string.Empty;
        GetIcon(name);
        //先判断是否可以加强
        if (!StringTool.IsNullOrEmpty(upVal))
        {
            // Turned on provisionally; the check on the resulting text below decides whether it
            // stays on.
            showNextDataBg.gameObject.SetActive(true);
            float fUpVal;
            //可转为浮点数的情况
            if (float.TryParse(upVal, out fUpVal))
            {
                // Plain numbers: val "10" with upVal "12.5" gives "+2.5". val must parse the same
                // way, since float.Parse throws otherwise.
                fUpVal = fUpVal - float.Parse(val);
                if (fUpVal > 0)
                {
                    attriburteUpValue.text = "+" + GetVal(fUpVal);
                }
                else if (fUpVal < 0)
                {
                    attriburteUpValue.text = GetVal(fUpVal);
                }
            }
            else if (float.TryParse(upVal.TrimEnd('s'), out fUpVal))
            {
                fUpVal = fUpVal - float.Parse(val.TrimEnd('s'));
                if (fUpVal > 0)
                {
                    attriburteUpValue.text = "+" + GetVal(fUpVal) + "s";
                }
                else if (fUpVal < 0)
                {
                    // Negative seconds always get one decimal, while the other branches use
                    // GetVal, which drops decimals for whole numbers.
                    attriburteUpValue.text = fUpVal.ToString("F1") + "s";
                }
            }
            else if (float.TryParse(upVal.TrimEnd('%'), out fUpVal))
            {
                fUpVal = fUpVal - float.Parse(val.TrimEnd('%'));
                if (fUpVal > 0)
                {
                    attriburteUpValue.text = "+" + GetVal(fUpVal) + "%";
                }
                else if (fUpVal < 0)
                {
                    attriburteUpValue.text = GetVal(fUpVal) + "%";
                }
            }
        }
        // The highlight and effect follow the final text, so a zero difference turns both off even
        // though upVal was given.
        if (!StringTool.IsNullOrEmpty(attriburteUpValue.text))
        {
            showNextDataBg.gameObject.SetActive(true);
            eff.Play();
        }
        else
        {
            showNextDataBg.gameObject.SetActive(false);
            eff.Stop();
        }

        float floatVal;
        // Numeric values get one font at size 25 and GetVal formatting; any other text is kept as
        // is and uses another font at size 20. The up-value size is set only in the numeric case.
        if (float.TryParse(val, out floatVal))
        {
            attriburteValue.font = ZResTool.instance.GetFont("FRADMCN");
            attriburteValue.fontSize = 25;
            attriburteUpValue.fontSize = 25;
            val = GetVal(floatVal);
        }
        else
        {
            attriburteValue.font = ZResTool.instance.GetFont("PINGFANG BOLD");
            attriburteValue.fontSize = 20;
        }
        attriburteValue.text = val;

    }

    /// <summary>
    /// Adds the name text width to the anchored x offset plus the width of each of the other two
    /// texts.
    /// </summary>
    public float GetLength()
    {
        return nameRect.sizeDelta.x + valRect.anchoredPosition.x + valRect.sizeDelta.x
            + upValRect.anchoredPosition.x + upValRect.sizeDelta.x;
    }

    /// <summary>
    /// Whole numbers use the default format and fractions one decimal: 3 gives "3", 2.46 gives
    /// "2.5" and -0.5 gives "-0.5".
    /// </summary>
    private string GetVal(float fUpVal)
    {
        return (Mathf.Abs(fUpVal % 1f) > 0f ? fUpVal.ToString("F1") : fUpVal.ToString());
    }

    public void BgByIndex(int index)
    {
        // One-based positions 1–2, 5–6 and 9–10 get the single sprite and 3–4 and 7–8 the double
        // one, so backgrounds alternate in pairs. Index 4 (position 5) is single, index 2
        // (position 3) is double, and every position past 10 is double.
        int _index = index + 1;
        if (_index == 1 || _index == 2 || _index == 5 || _index == 6 || _index == 9 || _index == 10)
        {
            defaultBg.sprite = singleIndexBg;
        }
        else
        {
            defaultBg.sprite = doubleIndexBg;
        }
    }

    private void GetIcon(string name)
    {
        // A trailing colon is dropped so labelled names still match. Several names share one
        // sprite and the first matching branch wins; any other name is used directly as the sprite
        // name in the global atlas.
        name = name.TrimEnd(':');
        if (name == "生命" || name == "生命值" || name == "屏障血量" || name == "血量" || name == "浣熊血量")
        {
            icon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.global, "生命");
        }
        else if (name == "数量" || name == "攻击次数" || name == "分裂数量")
        {
            icon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.global, "数量");
        }
        else if (name == "范围" || name == "影响范围" || name == "爆炸范围" || name == "扑击范围" || name == "电击范围")
        {
            icon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.global, "范围");
        }
        else if (name == "伤害减免" || name == "伤害降低")
        {
            icon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.global, "伤害降低");
        }
        else if (name == "冰冻" || name == "冰冻时间")
        {
            icon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.global, "冰冻");
        }
        else if (name == "持续时间" || name == "射击时间" || name == "扑击间隔" || name == "致盲时间" || name == "技能冷却加速")
        {
            icon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.global, "持续时间");
        }
        else if (name == "弹道" || name == "弹道数量")
        {
            icon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.global, "弹道");
        }
        else if (name == "伤害" || name == "电击伤害" || name == "下次伤害" || name == "闪电伤害")
        {
            icon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.global, "伤害");
        }
        else if (name == "伤害提升" || name == "下次伤害")
        {
            icon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.global, "伤害提升");
        }
        else
        {
            icon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.global, name);
        }
    }

}
