/*
 * Pools and shows floating numbers. Pool_Create, Pool_Init and Pool_Retrieve are the pool's
 * create, activate and deactivate callbacks. Every number uses the id "HarmNum", and Pool_Create
 * names the object with that id so Pool_MyDestroy can return it under the same key.
 */
using UnityEngine;

public class HarmNumberManager : CzfSingleton<HarmNumberManager>
{
	public Font greenNumFont;
	public Font redNumFont;
	public Font yellowNumFont;
	public HarmNum template;
	private CzfPool<HarmNum> pool;

	void Awake()
	{
		pool = new CzfPool<HarmNum>(Pool_Create,Pool_Init,Pool_Retrieve);
	}

	HarmNum Pool_Create(string id)
	{
		var obj = Instantiate(template);
		obj.name = id;
		obj.OnMyDestroy += Pool_MyDestroy;
		return obj;
	}

	void Pool_MyDestroy(HarmNum harmNum)
	{
		pool.MyDestory(harmNum, harmNum.name);
	}

	void Pool_Init(string id, HarmNum harmNum)
	{
		harmNum.gameObject.SetActive(true);
	}

	void Pool_Retrieve(string id, HarmNum harmNum)
	{
		harmNum.gameObject.SetActive(false);
		harmNum.transform.SetParent(CzfSingleton<FightUIPool>.current.transform);
	}

	public void ShowNums(string harm, Transform parent, Vector3 pos, NumColor color = NumColor.red)
	{
		var num = pool.Get("HarmNum");
		// The local rotation and scale are reset because HarmNum leaves itself scaled 1.3 times
		// from its last use.
		num.transform.SetParent(parent, false);
		num.transform.position = pos;
		num.transform.localRotation = Quaternion.identity;
		num.transform.localScale = Vector3.one;
		// Green is the fallback font, so green and any unlisted color use greenNumFont.
		Font font = greenNumFont;
		switch (color)
		{
			case NumColor.green:
				break;
			case NumColor.red:
				font = redNumFont;
				break;
			case NumColor.yellow:
				font = yellowNumFont;
				break;
		}
		num.MyStart(harm, font);
	}
}
