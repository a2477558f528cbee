/*
 * Integer 3D position. The float and Vector3 constructors round each part with Mathf.RoundToInt,
 * which rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4. z defaults to 0.
 */
using UnityEngine;

public struct IntVector3
{
	public int x;
	public int y;
	public int z;
	public IntVector3(int x, int y, int z = 0)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public IntVector3(float x, float y, float z = 0)
	{
		this.x = Mathf.RoundToInt(x);
		this.y = Mathf.RoundToInt(y);
		this.z = Mathf.RoundToInt(z);
	}

	public IntVector3 (Vector3 v)
	{
		x = Mathf.RoundToInt(v.x);
		y = Mathf.RoundToInt(v.y);
		z = Mathf.RoundToInt(v.z);
	}

	public override bool Equals(object obj)
	{
		if (base.Equals(obj))
		{
			return true;
		}
		// Two values are equal when all three parts match.
		if (obj is IntVector3)
		{
			var inv = (IntVector3)obj;
			if (inv.x == x && inv.y == y && inv.z == z)
			{
				return true;
			}
		}
		return false;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public override string ToString()
	{
		return "({0}, {1}, {2})".CzfFormat(x, y, z);
	}
}
