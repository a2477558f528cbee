using UnityEngine;

public class PosNoZ : MonoBehaviour {
    public Transform trans;
	
	// Update is called once per frame
	void Update () {
        transform.position = VectorTool.SetZ(trans.position, 0);
	}
}
