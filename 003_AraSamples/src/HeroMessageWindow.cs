using UnityEngine;
using UnityEngine.UI;

public class HeroMessageWindow : MonoBehaviour
{

    public HeroMessageWindow()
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
