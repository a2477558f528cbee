/*
 * Marks its object to survive scene loads once Start runs.
 */
using UnityEngine;

public class DontDestroyMe : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }


    private void Update()
    {
    }
}
