using UnityEngine;

public class ArrowRotate : MonoBehaviour {
	public float speed = 720;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        transform.Rotate(speed * Time.deltaTime, 0, 0);
	}
}
