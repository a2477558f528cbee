/*
 * Runs in edit mode too and resets the world rotation every frame. A negative world x scale picks
 * a 180 degree turn about Y, and a positive one picks identity; FightController.revertImage swaps
 * the two choices.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AlwaysNoRotation : MonoBehaviour
{
	public AlwaysNoRotation()
	{

	}
	void Update()
	{
		
		if (FightController.current != null && FightController.current.revertImage)
		{
			if (transform.lossyScale.x < 0)
			{
				transform.rotation = Quaternion.identity;
			}
			else
			{
				transform.rotation = Quaternion.Euler(0, 180, 0);
			}
		}
		else
		{
			if (transform.lossyScale.x < 0)
			{
				transform.rotation = Quaternion.Euler(0,180,0);
			}
			else
			{
				transform.rotation = Quaternion.identity;
			}
		}
	}
}
