/*
 * A MonoBehaviour base class whose GetCom is a shorter alias for GetComponent.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 更习惯的Mono，加了一些常用的小功能
/// </summary>
public class CzfMonoBehaviour : MonoBehaviour
{
	public T GetCom<T>()
	{
		return GetComponent<T>();
	}
}
