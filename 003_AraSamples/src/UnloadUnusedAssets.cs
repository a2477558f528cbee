/*
 * Inspector context-menu test tools: one unloads unused assets and then forces a full garbage
 * collection, two scan the executing assembly's types (skipping names containing UnityEngine or
 * RakNet) for public static fields and either log them or set them to null, and three load scenes.
 */
using System.Collections;
using UnityEngine;
using System.Reflection;
using UnityEngine.SceneManagement;

/// <summary>
/// 测试用：用于加载游戏之前查找所有静态变量用：CheckStaticFields，并清除这些变量值：ClearStaticFields
/// </summary>
public class UnloadUnusedAssets : MonoBehaviour
{
    [ContextMenu("UnloadUnusedAssets")]
    void Starts()
    {
        StartCoroutine(Start1());
    }

    [ContextMenu("CheckStaticFields")]
    void CheckStaticFields()
    {
        var assem = Assembly.GetExecutingAssembly();
        var types = assem.GetTypes();
        foreach (var t in types)
        {
            if (t.FullName.Contains("UnityEngine") || t.FullName.Contains("RakNet"))
            {
                continue;
            }
            var fs = t.GetFields();
            foreach (var f in fs)
            {
                var ft = f.FieldType;
                // Both scans use the same filter: static, and not bool, float, byte, int, string,
                // an enum or a delegate; other value types such as double still pass.
                if (f.IsStatic && ft != typeof(bool) && ft != typeof(float) && ft != typeof(byte) && ft != typeof(string) && !ft.IsEnum && !ft.IsSubclassOf(typeof(System.Delegate)) && ft != typeof(int))
                {
                    object v = null;
                    // Reading a static field needs a closed type, so fields of generic definitions
                    // are logged with a null value, while null fields of other types are skipped.
                    if (!t.IsGenericType)
                    {
                        v = f.GetValue(null);
                        if (v == null)
                        {
                            continue;
                        }
                    }
                    Debug.Log(t.Name + "->" + f.Name + "(" + ft + ")");
                    Debug.Log(v);
                }
            }
        }
    }

    [ContextMenu("ClearStaticFields")]
    void ClearStaticFields()
    {
        var assem = Assembly.GetExecutingAssembly();
        var types = assem.GetTypes();
        foreach (var t in types)
        {
            if (t.FullName.Contains("UnityEngine") || t.FullName.Contains("RakNet"))
            {
                continue;
            }
            var fs = t.GetFields();
            foreach (var f in fs)
            {
                var ft = f.FieldType;
                if (f.IsStatic && ft != typeof(bool) && ft != typeof(float) && ft != typeof(byte) && ft != typeof(string) && !ft.IsEnum && !ft.IsSubclassOf(typeof(System.Delegate)) && ft != typeof(int))
                {
                    if (t.IsGenericType)
                    {
                        continue;
                    }
                    // Setting null on a static value-type field resets it to its default, e.g. a
                    // double becomes 0.
                    f.SetValue(null, null);
                }
            }
        }
        Debug.Log("ok!");
    }

    [ContextMenu("LoadS")]
    void LoadS()
    {
        KLaunch.instance.LoadLevel("empty");
    }

    [ContextMenu("LoadSS")]
    void LoadSS()
    {
        SceneManager.LoadScene("empty2");
    }

    [ContextMenu("LoadSSS")]
    void LoadSSS()
    {
        SceneManager.LoadScene("empty");
    }

    /// <summary>
    /// Polls the unload operation once per second, logging its progress, and only after it finishes
    /// forces a blocking collection of all generations.
    /// </summary>
    IEnumerator Start1()
    {
        var asyn = Resources.UnloadUnusedAssets();
        while (!asyn.isDone)
        {
            Debug.Log("UnloadUnusedAssets:" + asyn.progress);
            yield return new WaitForSeconds(1);
        }
        System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);
        Debug.Log("UnloadUnusedAssets complate!");
    }

}
