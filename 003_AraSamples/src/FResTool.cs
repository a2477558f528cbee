/*
 * Loads battle map prefabs by name from Resources under Fight/Maps/. GetMapModel hands back the
 * loaded prefab asset itself, while GetMap returns a new instance of it. Both log an error and
 * return null when no LoadMap is found at the path.
 */
using UnityEngine;

public class FResTool : CzfSingleton<FResTool> {
    const string MAPS_PATH = "Fight/Maps/";

    /// <summary>
    /// 获取地图预制体 这种获取方式，地图中会缺失碰撞脚本
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public LoadMap GetMapModel(string name)
    {
        string path = MAPS_PATH + name;
        LoadMap goPrefab = Resources.Load<LoadMap>(path);
        if (goPrefab == null)
        {
            Debug.LogError("加载不到地图:" + path);
            return null;
        }
        return goPrefab;
    }

    /// <summary>
    /// 获取地图
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public LoadMap GetMap(string name)
    {
        string path = MAPS_PATH + name;
        LoadMap goPrefab = Resources.Load<LoadMap>(path);
        if (goPrefab == null)
        {
            Debug.LogError("加载不到地图:" + path);
            return null;
        }
        // The clone is a new scene object, and the caller is responsible for destroying it.
        LoadMap go =  GameObject.Instantiate<LoadMap>(goPrefab);
        return go;
    }


    void OnDestory()
    {
        Resources.UnloadUnusedAssets();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        OnDestory();
    }
}
