/*
 * Collider wrapper used by MyPhysic2D's own overlap pass. It registers with the shared list when
 * enabled, unless onlyAccept is set. It receives the hits found by each scan in result and
 * resultLen, and PhysicTriggerOnce turns those hits into OnMyTrigger calls. A hit only counts when
 * both sides have used set. With each, the other side is notified in return.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class MyCollider2D : MonoBehaviour
{
    public MonoBehaviour _owner;
    public MonoBehaviour owner
    {
        get
        {
            // Search order is SkillCreated in parents, then RoleController in parents, then
            // EnergyBall on this object only. A value is cached once it is found; while none is
            // found, each access searches again.
            if (_owner == null)
            {
                var s = GetComponentInParent<SkillCreated>();
                if (s != null)
                {
                    _owner = s;
                }
                else
                {
                    var r = GetComponentInParent<RoleController>();
                    if (r != null)
                    {
                        _owner = r;
                    }
                    else
                    {
                        var e = GetComponent<EnergyBall>();
                        if (e != null)
                        {
                            _owner = e;
                        }
                    }
                }
            }

            return _owner;
        }
    }

    [System.NonSerialized]
    public bool used;

    public bool onlyAccept;

    public bool ignoreArrow;

    public bool ignoreLeftFloor = true;
    public bool ignoreRightFloor = true;

    [HideInInspector]
    public Collider2D coll;

    public CzfEvent<MyCollider2D> OnMyTrigger;

    public Collider2D[] result;

    [HideInInspector]
    public int resultLen;

    public void MyTrigger(Collider2D collider, bool each)
    {
        if (!used)
        {
            return;
        }
        if (OnMyTrigger != null && collider != null)
        {
            var m = collider.GetComponent<MyCollider2D>();
            if (m != null && m.used)
            {
                try
                {
                    // Exceptions are logged so that one failing handler does not stop the
                    // remaining hits from being delivered.
                    OnMyTrigger(m);
                }
                catch(System.Exception e)
                {
                    Debug.LogError(e);
                }

                if (each)
                {
                    // Passing false makes the return call one-way, so two colliders cannot keep
                    // calling each other.
                    m.MyTrigger(coll, false);
                }
            }
        }

    }

    public void SetOnlyAccept(bool bln)
    {
        if (bln)
        {
            // This only changes registration and leaves the onlyAccept field as it is.
            MyPhysic2D.DelCollider(this);
        }
        else
        {
            MyPhysic2D.AddCollider(this);
        }
    }

    public void PhysicTriggerOnce(bool each = false)
    {
        if (resultLen>0) {
            for (int i = 0; i < resultLen; i++)
            {
                if (result[i]!=null)
                {
                    MyTrigger(result[i], each);
                }
            }
        }
    }

    private void OnEnable()
    {
        // The length matches MAX_CHECK_LEN; OverlapCollider fills at most this many entries and
        // drops further hits.
        result = new Collider2D[20];
        coll = GetComponent<Collider2D>();
        if (coll == null)
        {
            Debug.LogError("not coll");
        }
        if (!onlyAccept)
        {
            MyPhysic2D.AddCollider(this);
        }
    }

    private void OnDisable()
    {
        MyPhysic2D.DelCollider(this);
        // Resetting resultLen keeps hits from the last scan from being delivered after the
        // collider is re-enabled.
        resultLen = 0;
    }


}
