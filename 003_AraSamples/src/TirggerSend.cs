/*
 * Forwards trigger events from the MyCollider2D on this object to the SkillServant on it or on a
 * parent.
 */
using UnityEngine;

public class TirggerSend : MonoBehaviour
{
    public SkillServant servant;

    void Awake()
    {
        servant = GetComponentInParent<SkillServant>();
        var mycol = GetComponent<MyCollider2D>();
        // Removing first means the handler is never attached twice.
        mycol.OnMyTrigger -= OnMyTriggerEnter2D;
        mycol.OnMyTrigger += OnMyTriggerEnter2D;
    }

    void OnMyTriggerEnter2D(MyCollider2D collider)
    {
        if (servant != null)
        {
            servant.OnMyTriggerEnter2D(collider);
        }
    }

}
