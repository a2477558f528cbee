using UnityEngine;

public class RateShow : MonoBehaviour {
	public float rate = 0.3f;
	private SpriteRenderer sr;
	private float time;
	// Use this for initialization
	void Start () {
		sr = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		if (time >= rate) {
			time = 0;
			sr.enabled = !sr.enabled;
		}
	}
}
