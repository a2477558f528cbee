/*
 * Editor context-menu helpers: one asks MeshManager to break this sprite into a 10 by 10 grid of
 * pieces under half of GamePara.gravity, and the other logs the mesh's vertices, triangles and
 * UVs.
 */
using UnityEngine;

public class BreakSprite : MonoBehaviour
{
	[ContextMenu("break")]
	public void Break()
	{
		var sprite = GetComponent<SpriteRenderer>();
		MeshManager.current.BreakSprite(sprite, 10, 10, GamePara.gravity/2);
	}

	[ContextMenu("ShowV")]
	public void ShowV()
	{
		var mesh = GetComponent<MeshFilter>().mesh;
		Debug.Log(mesh.vertices.ToJson());
		Debug.Log(mesh.triangles.ToJson());
		Debug.Log(mesh.uv.ToJson());
	}
}
