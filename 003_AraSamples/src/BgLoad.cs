/*
 * Loads a background prefab from Resources when a fight starts and places it as a child at this
 * object's position and rotation. The background is picked by room id, so room 5 with two entries
 * uses "bg2". A missing resource throws.
 */
using UnityEngine;

public class BgLoad : MonoBehaviour
{
	string path = "Fight/Bg/";
	string[] bgs = { "bg1","bg2" };

	void Awake()
	{
		// Removing the handler before adding it keeps repeated Awake calls from subscribing twice
		// to the static event.
		FightController.OnFightStart -= FightStart;
		FightController.OnFightStart += FightStart;
	}
	void FightStart()
	{
		var roomId = FightController.roomId;
		var index = roomId % bgs.Length;
		var task = path + bgs[index]; 
		var template = Resources.Load<Transform>(task);
		if (template == null)
		{
			throw new System.Exception("背景图加载不到:" + task);
		}
        var instance = Instantiate(template, transform.position, transform.rotation,transform);
	}

	void OnDestroy()
	{
		// The event is static, so the handler must be removed here or it would still be called
		// after this object is gone.
		FightController.OnFightStart -= FightStart;
	}
}
