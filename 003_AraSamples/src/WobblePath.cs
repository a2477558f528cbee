/*
 * Moves the object up and down along its up direction around offset, in a sine wave of height
 * amplitude.
 */
using UnityEngine;

public class WobblePath : MonoBehaviour {

	public Vector3 offset;
	public float speed = 10;
	public float amplitude = 1;

	void Update()
	{
		transform.localPosition = offset + transform.up * Mathf.Sin(Time.time * speed) * amplitude;
	}
}
