using UnityEngine;
using UnityEngine.UI;

public class HeroSkill : MonoBehaviour
{

    public HeroSkill()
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
