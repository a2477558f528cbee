/*
 * Spawns a name label from the template on the fight's canvas when the role starts, keeps it at
 * the role's screen position each frame, colors it by control and team, and shows, hides or
 * destroys it along with this object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class NameShow : MonoBehaviour
{
	public GameObject template;
	public GameObject go;

	RoleController role;
	bool started;
	void Awake()
	{
		role = GetComponentInParent<RoleController>();
		role.OnMyStart += MyStart;
	}

	void MyStart()
	{
		// The started flag stops a repeated start event from creating a second label.
		if (started)
			return;
		started = true;
		Canvas canvas = FightController.current.beforeCanvas;
		Vector3 vec = TrasformTool.WorldPostionToCanvas(transform.position, canvas);
		go = Instantiate(template);
		go.transform.SetParent(canvas.transform, false);
		go.transform.position = vec;
		go.gameObject.SetActive(gameObject.activeSelf);

		Text text = go.GetComponentInChildren<Text>();
		text.text = role.accountName;
		FightController.current.StartCoroutine(MyStartTask(text));
	}

	IEnumerator MyStartTask(Text text)
	{
		// Coloring waits until the end of the frame, after this frame's other updates.
		yield return new WaitForEndOfFrame();

		if (role.id == FightController.controlRoleId)
		{
			// Green for the controlled role, light blue for its teammates, red for enemies.
			text.color = new Color(70 / 255f, 218 / 255f, 41 / 255f);
		}
		else if (role.team == FightController.current.roleController.team)
		{
			text.color = new Color(46 / 255f, 223 / 255f, 1f);
		}
		else
		{
			text.color = new Color(1f, 61 / 255f, 84 / 255f);
		}
	}

	void Update()
	{
		if (go != null && FightController.current != null)
		{
			go.transform.position = TrasformTool.WorldPostionToCanvas(transform.position, FightController.current.beforeCanvas);
		}
	}

	void OnEnable()
	{
		if (go != null)
			go.gameObject.SetActive(true);
	}

	void OnDisable()
	{
		if (go != null)
			go.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		if (go != null)
			Destroy(go);
	}
}
