/*
 * Loads every skill-related manager in a fixed sequence and reports one combined progress, and
 * clears them together. Each step starts only after the previous manager's MyLoadAsync reports
 * isDone. Each step needs that manager's static current or instance set by its own startup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SkillAllManager : MonoBehaviour
{
    public static SkillAllManager current;

     void Awake()
    {
        current = this;
    }
    public MyLoadAsync Load(MyAssetInfoGroup myGroup)
    {
        var myAsync = new MyLoadAsync();
        StartCoroutine(LoadTask(myAsync, myGroup));
        return myAsync;
    }

    /// <summary>
    /// The progress bands are models 0–0.2, affixes 0.2–0.4 and arrows 0.4–0.6, with servants,
    /// sounds, skills and effects 0.1 each. Arrows at half done read 0.4 + 0.5 × 0.2 = 0.5.
    /// </summary>
    System.Collections.IEnumerator LoadTask(MyLoadAsync myAsync, MyAssetInfoGroup myGroup)
    {
        var load1 = ModelManager.current.Load(myGroup);
        while (!load1.isDone)
        {
            // The yield comes before the read, so the combined value is refreshed once per frame
            // while a child runs.
            yield return null;
            myAsync.progress = load1.progress * 0.2f;
        }

        var load2 = SkillAffixManager.current.Load(myGroup);
        while (!load2.isDone)
        {
            yield return null;
            myAsync.progress = 0.2f + load2.progress * 0.2f;
        }

        var load3 = SkillArrowManager.current.Load(myGroup);
        while (!load3.isDone)
        {
            yield return null;
            myAsync.progress = 0.4f + load3.progress * 0.2f;
        }

        var load4 = SkillServantManager.current.Load(myGroup);
        while (!load4.isDone)
        {
            yield return null;
            myAsync.progress = 0.6f + load4.progress * 0.1f;
        }

        var load4_1 = ZSoundTool.instance.Load(myGroup);
        while (!load4_1.isDone)
        {
            yield return null;
            myAsync.progress = 0.7f + load4_1.progress * 0.1f;
        }

        var load5 = SkillManager.current.Load(myGroup);
        while (!load5.isDone)
        {
            yield return null;
            myAsync.progress = 0.8f + load5.progress * 0.1f;
        }

        var load6 = EffectManager.current.Load(myGroup);
        while (!load6.isDone)
        {
            yield return null;
            myAsync.progress = 0.9f + load6.progress * 0.1f;
        }
        // The value is pinned to 1 at the end, whatever the last band reached.
        myAsync.progress = 1;
        myAsync.isDone = true;
    }
    public void Clear()
    {
        ModelManager.current.Clear();
        SkillAffixManager.current.Clear();
        SkillArrowManager.current.Clear();
        SkillServantManager.current.Clear();
        SkillManager.current.Clear();
        EffectManager.current.Clear();
    }
}
