/*
 * Item base the loop scroll views fill through Load; the default does nothing.
 */
using UnityEngine;

public class TempBase : MonoBehaviour
{

    public virtual void Load(object obj)
    {

    }
}
