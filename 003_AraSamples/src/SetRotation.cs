using UnityEngine;

using DG.Tweening;

public class SetRotation : MonoBehaviour
{
    public Vector3 rotation;
    Quaternion qua;
    // Start is called before the first frame update
    void Start()
    {
        qua = Quaternion.Euler(rotation);
    }

    // Update is called once per frame
    void Update()
    {
        transform.rotation = qua;
    }
}
