using UnityEngine;

public class SceneOpen : MonoBehaviour
{
    public int i = 1;
    // Use this for initialization
    void Start()
    {
        if (GamePara.sceneOpen % i == 0)
        {
            gameObject.SetActive(false);
        }
    }
    // Update is called once per frame
    void Update()
    {
    }
}
