/*
 * Lazy scene singleton: the first access finds an instance with FindObjectOfType and caches it,
 * and logs an error and returns null if there is none. OnDestroy clears the cache only for the
 * cached instance. Overrides must call base.
 */
using UnityEngine;

public class CzfSingleton<T> : MonoBehaviour where T : CzfSingleton<T>
{
    protected static T _current;

    public static T current
    {
        get
        {
            if (_current == null)
            {
                _current = FindObjectOfType(typeof(T)) as T;
                if (_current == null)
                {
                    Debug.LogError(typeof(T) + " not found");
                }
            }

            return _current;
        }
    }

    public virtual void OnDestroy()
    {
        if (_current == this)
        {
            _current = null;
        }
    }
}
