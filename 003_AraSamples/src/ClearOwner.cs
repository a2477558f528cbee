/*
 * Each time the servant starts, its owner reference is set to null.
 */
using UnityEngine;

public class ClearOwner : MonoBehaviour
{
    SkillServant servant;

    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart += MyStart;
    }

    void MyStart(SkillCreated sc)
    {
        servant.owner = null;
    }
}
