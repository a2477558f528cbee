/*
 * On start, moves the servant to the fixed world point (0, 1.5, 0), wherever it was spawned.
 */
using UnityEngine;

public class Servant20104 : MonoBehaviour
{

    SkillServant servant;
    // Use this for initialization
    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart -= ServentStart;
        servant.OnMyStart += ServentStart;
    }

    void ServentStart(SkillCreated sc)
    {
        transform.position = new Vector3(0, 1.5f, 0);
    }

}
