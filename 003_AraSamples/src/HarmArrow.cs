/*
 * Hides its own game object on start; Hidden hides it again on demand.
 */
using UnityEngine;

public class HarmArrow : MonoBehaviour
{
	void Start()
	{
		Hidden();
	}

	void Update()
	{

	}

	public void Hidden()
	{
		gameObject.SetActive(false);
	}
}
