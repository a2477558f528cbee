/*
 * Spins the object about axis at speed degrees per second, independent of frame rate.
 */
using UnityEngine;

namespace AraSamples 
{
	public class Rotation : MonoBehaviour
	{
		public Vector3 axis;
		public float speed = 10;
		// Update is called once per frame
		void Update ()
		{
			transform.Rotate(axis, speed * Time.deltaTime);
		}
	}
}
