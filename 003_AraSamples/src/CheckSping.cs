/*
 * When the role's start event fires, negates the X spring force of every spring bone for roles not
 * marked left, flipping its horizontal direction.
 */
using UnityEngine;
using UnityChan;

public class CheckSping : MonoBehaviour
{
	RoleController role;
	SpringManager manager;

	void Awake()
	{
		role = GetComponent<RoleController>();
		manager = GetComponent<SpringManager>();
		role.OnMyStart += MyStart;
	}

	void MyStart()
	{
		if (!role.left)
		{
			foreach (SpringBone bone in manager.springBones)
			{
				bone.springForce = bone.springForce.SetX(-bone.springForce.x);
			}
		}
	}
}
