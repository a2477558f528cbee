/*
 * A single floating number that rises and grows for a fixed time and then reports itself done. The
 * pool owner listens through OnMyDestroy. With speed 1 and moveLength 1 the animation lasts one
 * second, ending at 1.3 times the starting scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class HarmNum : MonoBehaviour
{
	public CzfEvent<HarmNum> OnMyDestroy;
	public Text showText;
	private float speed = 1f;
	private float moveLength = 1f;

	public void MyStart(string harm, Font font)
	{
		showText.font = font;
		showText.text = harm;
		StartCoroutine(MyTask());
	}

	IEnumerator MyTask()
	{
		float costTime = moveLength / speed;
		float time = 0;
		var scaleFrom = transform.localScale;
		var scaleTo = scaleFrom * 1.3f;
		while (time < costTime)
		{
			yield return new WaitForEndOfFrame();
			time += CzfFixedUpdateManager.deltaTime;
			transform.Translate(Vector3.up * speed * CzfFixedUpdateManager.deltaTime);
			transform.localScale = Vector3.Lerp(scaleFrom, scaleTo, time / costTime);
		}
		if (OnMyDestroy != null)
		{
			OnMyDestroy(this);
		}
	}
}
