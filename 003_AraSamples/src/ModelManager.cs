/*
 * Loads model prefabs from Resources over several frames and keeps one inactive instance of each
 * under this object, keyed by its name. It then hands out scaled copies of those instances. Load
 * starts the coroutine and returns a MyLoadAsync whose progress and isDone the caller polls, and
 * GetModel depends on a finished load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModelManager : MonoBehaviour
{
    const string PATH = "SkillPrefab/Models/";
    public static ModelManager current;

    public Dictionary<string, GameObject> models = new Dictionary<string, GameObject>();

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

    System.Collections.IEnumerator LoadTask(MyLoadAsync myAsync, MyAssetInfoGroup myGroup)
    {
        // With no names the loop is skipped and progress goes straight to 1, so there is no
        // division by zero. With three names progress reads 1/3, then 2/3, then 1.
        int maxCount = myGroup.modelNames.Count;
        float nowCount = 0;
        models.Clear();
        TrasformTool.ClearChildren(transform);
        foreach (var model in myGroup.modelNames)
        {
            
            string path = PATH + model;
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                // A thrown exception ends the coroutine, so isDone never turns true for this load.
                throw new System.Exception(path + " 加载不到");
            }
            // A name listed twice overwrites its dictionary entry, but the earlier instance stays
            // as a child.
            models[model] = Instantiate<GameObject>(prefab, Vector3.zero, Quaternion.identity, transform);
            models[model].gameObject.SetActive(false);
            nowCount++;
            myAsync.progress = nowCount / maxCount;
            yield return null;
        }
        myAsync.progress = 1;
        myAsync.isDone = true;
    }

    public void Clear()
    {
        TrasformTool.ClearChildren(transform);
        models.Clear();
    }

    public GameObject GetModel(string id,float scale)
    {
        if (models.TryGetValue(id, out GameObject goPrefab))
        {
            // The stored instance is inactive, so the copy also starts inactive and without a
            // parent. A scale of 2 sets the local scale to (2, 2, 2).
            var go = GameObject.Instantiate<GameObject>(goPrefab);
            go.transform.localScale = Vector3.one * scale;
            return go;
        }
        else

        {
            Debug.LogError("不存在的modelid:" + id);
            return null;
        }
    }
}
