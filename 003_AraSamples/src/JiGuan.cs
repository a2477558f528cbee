/*
 * Holds a delay and a servant id; its coroutine waits until accumulated fixed-step time reaches
 * delay, then ends.
 */
using UnityEngine;
using System.Collections;
using WelviTor;

public class JiGuan : MonoBehaviour
{
    public float delay = 60;
    public string servnatId = string.Empty;
	
    void Start()
    {
	
    }
	
    IEnumerator MyStask()
    {
        float t = 0;
        while (t < delay)
        {
            yield return CzfFixedUpdateManager.wait;
            t += CzfFixedUpdateManager.deltaTime;
        }
    }
}
