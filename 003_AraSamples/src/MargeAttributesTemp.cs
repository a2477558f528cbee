/*
 * Shows one attribute row: a name, a current value and the signed change to a new value. The
 * numbers may be plain, end in "s" or end in "%". GetLength reports the row's width from the sizes
 * and offsets of its parts.
 */
using UnityEngine;
using UnityEngine.UI;

public class MargeAttributesTemp : MonoBehaviour
{
	public Text attriburteName;
	public Text attriburteValue;
	public Text attriburteUpValue;

	private RectTransform nameRect;
	private RectTransform valRect;
	private RectTransform upValRect;

	private void Awake() {
		nameRect = attriburteName.GetComponent<RectTransform>();
		valRect = attriburteValue.GetComponent<RectTransform>();
		upValRect = attriburteUpValue.GetComponent<RectTransform>();
	}

	/// <summary>
	/// The change label is cleared first, so it stays empty when upVal is missing, unparsable, or
	/// equal to val.
	/// </summary>
	public void Load(string name,string val,string upVal)
	{
		attriburteName.text = name;
		attriburteUpValue.text = string.Empty;
		if (!StringTool.IsNullOrEmpty(upVal))
		{
			float fupval;
			if (float.TryParse(upVal, out fupval))
			{
				// Plain numbers, for example val "12" and upVal "15.5", give "+3.5"; a decrease
				// keeps its minus sign from GetVal.
				fupval = fupval - float.Parse(val);
				if (fupval>0)
				{
					attriburteUpValue.text = "+" + GetVal(fupval); 
				}
				else if (fupval<0)
				{
					attriburteUpValue.text = GetVal(fupval);

				}
			}
			else if (float.TryParse(upVal.TrimEnd(new char[] { 's' }), out fupval))
			{
				fupval = fupval - float.Parse(val.TrimEnd(new char[] { 's' }));
				if (fupval > 0)
				{
					attriburteUpValue.text = "+" + fupval + "s";
				}
				else if (fupval < 0)
				{
					attriburteUpValue.text = fupval.ToString("F1") + "s";
				}
			}
			else if (float.TryParse(upVal.TrimEnd(new char[] { '%' }), out fupval))
			{
				fupval = fupval - float.Parse(val.TrimEnd(new char[] { '%' }));
				if (fupval > 0)
				{
					attriburteUpValue.text = "+" + fupval + "%";
				}
				else if (fupval < 0)
				{
					attriburteUpValue.text = fupval.ToString() + "%";
				}
			}
		}

		// Non-numeric values, including those with a unit suffix, are shown as they are.
		float fval;
		if (float.TryParse(val, out fval))
		{
			val = GetVal(fval);
		}
		attriburteValue.text = val;
	}

	/// <summary>
	/// 获取s的长度
	/// </summary>
	/// <returns></returns>
	public float GetLength()
	{
		return nameRect.sizeDelta.x + valRect.anchoredPosition.x + valRect.sizeDelta.x + upValRect.anchoredPosition.x + upValRect.sizeDelta.x;
	}

	/// <summary>
	/// One decimal only when there is a fraction: 3.5 gives "3.5", 4 gives "4".
	/// </summary>
	private string GetVal(float fUpVal)
	{
		return Mathf.Abs(fUpVal % 1) > 0 ? fUpVal.ToString("F1") : fUpVal.ToString() ;
	}
}
