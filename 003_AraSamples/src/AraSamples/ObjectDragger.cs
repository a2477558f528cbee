/*
 * Lets the mouse drag an object. The object keeps its original depth from the camera and the
 * offset where it was grabbed, so it doesn't jump to the cursor.
 */
using UnityEngine;

namespace AraSamples
{
	public class ObjectDragger : MonoBehaviour
	{
		private Vector3 screenPoint;
		private Vector3 offset;

		void OnMouseDown()
		{
			screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
			offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
		}

		void OnMouseDrag()
		{
			Vector3 cursorPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
			transform.position = Camera.main.ScreenToWorldPoint(cursorPoint) + offset;
		}
	}
}
