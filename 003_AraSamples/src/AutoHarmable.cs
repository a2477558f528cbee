/*
 * On every servant start, sets the HpSlider's max and current value from the servant's "hp" info
 * entry, or 0 if that entry is missing. It then initialises HarmAble with that slider, so the
 * slider already holds the hp when it is passed in.
 */
using UnityEngine;

[RequireComponent(typeof(HarmAble))]
[RequireComponent(typeof(HpSlider))]
public class AutoHarmable : MonoBehaviour
{
    SkillServant servant;

    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart -= ServentStart;
        servant.OnMyStart += ServentStart;
    }

    void ServentStart(SkillCreated sc)
    {
        HarmAble ha = GetComponent<HarmAble>();
        HpSlider hps = GetComponent<HpSlider>();
        hps.value = hps.maxValue = HashtableTool.GetVal<float>(servant.info, "hp", 0);
        ha.Init(GetComponent<HpSlider>(), servant);
    }
}
