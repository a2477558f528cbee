/*
 * Health bar for a unit whose value and maxValue are written by other code (HarmAble lowers value)
 * and copied into a UI Slider each Update. 2D bars use a Slider component found on this object. 3D
 * bars instantiate the template on beforeCanvas and follow the unit's screen position. An optional
 * "Fill2" child trails the real fill to show recent loss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class HpSlider : CzfMonoBehaviour
{
	public Slider template;
	public Sprite[] sprites;
	[HideInInspector]
	public Slider slider;
	public float value;
	public float maxValue;
	public bool isHidden = true;
	public bool is3D = true;
	private RectTransform fill2;

	void OnEnable()
	{
		if (slider != null)
		{
			slider.gameObject.SetActive(true && !isHidden);
		}
	}

	void OnDisable()
	{
		if (slider != null)
		{
			slider.gameObject.SetActive(false);
		}
	}

	public HpSlider()
	{

	}

	public void MyStart(RoleController role= null)
	{
		// Hidden bars disable the component and create no slider.
		if (isHidden)
		{
			this.enabled = false;
			return;
		}
		if (!is3D)
		{
			this.slider = this.GetCom<Slider>();
		}
		else
		{
			var canvas = FightController.current.beforeCanvas;
			var pos = TrasformTool.WorldPostionToCanvas(transform.position,canvas);
			slider = Instantiate(template);
			slider.transform.SetParent(canvas.transform,false);
			slider.transform.position = pos;
			FightController.current.StartCoroutine(MyStartTask(role));
			fill2 = slider.transform.Find("Fill2") as RectTransform;
		}
	}

	/// <summary>
	/// Waits one frame before choosing a sprite: index 0 for the player's own role, 1 for teammates
	/// and 2 for everyone else, including a null role. sprites therefore needs three entries.
	/// </summary>
	IEnumerator MyStartTask(RoleController role)
	{
		yield return new WaitForEndOfFrame();
		Image fillImage = slider.fillRect.GetComponent<Image>();
		if (role != null && role == FightController.current.roleController)
		{
			fillImage.sprite = sprites[0];
		}
		else if(role!=null && role.team == FightController.current.roleController.team)
		{
			fillImage.sprite = sprites[1];
		}
		else
		{
			fillImage.sprite = sprites[2];
		}
	}

	void Update()
	{
		if (isHidden)
		{
			return;
		}
		if (is3D)
		{
			if (slider != null && FightController.current != null)
			{
				slider.transform.position = TrasformTool.WorldPostionToCanvas(transform.position, FightController.current.beforeCanvas);
			}
		}
		if (slider != null)
		{
			slider.maxValue = maxValue;
			slider.value = value;
			if (fill2 != null)
			{
				// Fill2 moves toward the fill by at most 0.1 per second and is clamped so it never
				// passes it. Trailing from 0.8 to 0.5 with deltaTime 0.02 moves it 0.002 per
				// frame.
				float speed = Time.deltaTime * 0.1f;
				var dif = fill2.anchorMax.x - slider.fillRect.anchorMax.x;
				if (speed > Mathf.Abs(dif))
				{
					speed = Mathf.Abs(dif);
				}
				if (dif > 0)
				{
					fill2.anchorMax = fill2.anchorMax.SetX(fill2.anchorMax.x - speed);
				}else if (dif<0 )
				{
					fill2.anchorMax = fill2.anchorMax.SetX(fill2.anchorMax.x + speed);
				}
			}
		}
	}

	void OnDestroy()
	{
		if (slider != null && slider.gameObject != null)
		{
			Destroy(slider.gameObject);
		}
	}
}
