/*
 * Moves this object once along a path that begins at its starting position and then visits each
 * transform in paths in list order, at the given speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudMove : MonoBehaviour
{
	public List<Transform> paths;
	public float speed = 0.3f;

	void Start()
	{
		List<Vector3> pos = new List<Vector3>();
		pos.Add(transform.position);
		foreach(var i in paths)
		{
			pos.Add(i.position);
		}
		StartCoroutine(TrasformTool.MoveWithPath(transform,pos.ToArray(),speed));
	}
}
