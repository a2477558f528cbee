/*
 * Holds an attenuation rate and a target servant as public data; it has no logic.
 */
using UnityEngine;
public class Servant_Attenuation : MonoBehaviour
{
    public float attenuationRate;
    public SkillServant effectTarget;
}
