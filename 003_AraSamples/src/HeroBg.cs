using UnityEngine;
using UnityEngine.UI;

public class HeroBg : MonoBehaviour
{

    public HeroBg()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}
