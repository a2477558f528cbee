/*
 * Loads AssetBundles from StreamingAssets/Android through coroutines and caches the loaded bundles
 * by name. Per bundle, it also caches folders of loaded assets keyed by lower-case file name.
 * LoadMainFest must run first, because every bundle load asks manifest for its dependencies.
 * LoadFolder loads a bundle plus its dependencies and then, for the eager type, loads every
 * non-.mat asset under assets/assetbundles/<bundle>/<folder>/. For the "lazy" type it only
 * registers the folder, so GetAsset loads assets on first request. UnLoadAssetBundles spares the
 * lazy bundles, and UnLoadFolder clears the lazy lists and drops cached folders not kept. Each
 * async call returns a MyLoadAsync that its coroutine updates.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;
using UnityEngine;

/// <summary>
/// 资源加载
/// </summary>
public class ZAssetBundle : CzfSingleton<ZAssetBundle>
{

    const bool usingResources = false;
    //平台
    const string SUB_PATH = "Android";


    /// <summary>
    /// Prefix of asset paths inside a bundle, matched against the lower-case paths GetAllAssetNames
    /// returns.
    /// </summary>
    const string ASSE_PATH = "assets/assetbundles/";

    //加载类型
    const string LOAD_TYPE_NULL = "";
    const string LOAD_TYPE_LAZY = "lazy";

    //调试
    public bool isDebug = false;

    [NonSerialized]
    public AssetBundleManifest manifest;

    //所有加载的文件夹
    Dictionary<string, Dictionary<string, Dictionary<string, UnityEngine.Object>>> _assetBundleFolders = new Dictionary<string, Dictionary<string, Dictionary<string, UnityEngine.Object>>>();
    /// <summary>
    /// Entries are "bundle/folder"; GetAsset lazy-loads only inside these folders.
    /// </summary>
    List<string> lazyFolderNames = new List<string>();


    //所有加载的ab
    Dictionary<string, AssetBundle> _assetBundles = new Dictionary<string, AssetBundle>();
    List<string> lazyBundleNames = new List<string>();
    //正在加载的ab
    List<string> loadingBundleNames = new List<string>();

    /// <summary>
    /// 加载AssetBundleManifest
    /// </summary>
    public void LoadMainFest()
    {
        //加载ab
        AssetBundle ab = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + SUB_PATH + "/" + SUB_PATH);
        // Unload(false) releases the bundle file but keeps the manifest object that was just
        // loaded.
        manifest = ab.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
        ab.Unload(false); //卸载ab

        if (isDebug)
            Debug.Log("load manifest complate");
    }

    /// <summary>
    /// 异步加载AB包
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    MyLoadAsync LoadAssetBundleAsync(string name, string loadType)
    {
        //记录常驻的AB
        if (loadType == LOAD_TYPE_LAZY && !lazyBundleNames.Contains(name))
        {
            // Lazy names are only added here; only UnLoadFolder clears them.
            lazyBundleNames.Add(name);
        }


        MyLoadAsync loadRequest = new MyLoadAsync();
        StartCoroutine(LoadAssetBundleTask(name, loadType, loadRequest));
        return loadRequest;
    }

    IEnumerator LoadAssetBundleTask(string name, string loadType, MyLoadAsync myAsync)
    {
        // AB包路径 
        string path = GetPath(name);
        // 获取依赖包的名称  
        string[] paths = manifest.GetAllDependencies(name);
        // The bundle and its dependencies get equal shares of progress. With 3 dependencies
        // bdCount is 4: the bundle itself covers 0–0.25, and the second dependency half-loaded
        // gives 2/4 + 0.5/4 = 0.625.
        int bdCount = paths == null ? 1 : paths.Length + 1;


        if (_assetBundles.ContainsKey(name))
        {
            myAsync.progress = 1.0f / bdCount;
        }
        else if (loadingBundleNames.Contains(name))
        {
            // Waits for the coroutine already loading this name; that one removes the name in its
            // finally block, even when its load throws.
            while (loadingBundleNames.Contains(name))
            {
                yield return null;
            }
            myAsync.progress = 1.0f / bdCount;
        }
        else
        {
            loadingBundleNames.Add(name);
            try
            {
                WWW request = new WWW(path);
                while (!request.isDone)
                {
                    myAsync.progress = request.progress / bdCount;
                    yield return null;
                }

                _assetBundles.Add(request.assetBundle.name, request.assetBundle);

                if (isDebug)
                    Debug.Log("load assetbundle: " + request.assetBundle.name + " type:" + loadType);
            }
            finally
            {
                loadingBundleNames.Remove(name);
            }
        }


        //依赖包
        if (paths != null && paths.Length > 0)
        {
            for (int i = 0; i < paths.Length; i++)
            {
                string p = paths[i];
                // Dependencies load one after another, after the main bundle, and with the same
                // loadType, so a lazy bundle's dependencies are also kept as lazy.
                MyLoadAsync req = LoadAssetBundleAsync(p, loadType);
                while (!req.isDone)
                {
                    myAsync.progress = (i + 1f) / bdCount + req.progress / bdCount;
                    yield return null;
                }
            }
        }

        myAsync.progress = 1;
        myAsync.isDone = true;
    }


    /// <summary>
    /// 异步释放资源
    /// </summary>
    public MyLoadAsync UnLoadAssetBundles()
    {
        MyLoadAsync request = new MyLoadAsync();
        StartCoroutine(UnLoadAssetBundlesTask(request));
        return request;
    }

    IEnumerator UnLoadAssetBundlesTask(MyLoadAsync request)
    {
        // count includes lazy bundles, so progress may end below 1 before the final jump.
        int count = _assetBundles.Count;
        //需要释放的
        List<string> delNames = new List<string>();
        // Names are collected first because removing from _assetBundles while enumerating it would
        // throw.
        foreach (var ab in _assetBundles.Values)
        {
            string abName = ab.name;
            if (!lazyBundleNames.Contains(abName))
            {
                delNames.Add(abName);
            }
        }

        for (int i = 0; i < delNames.Count; i++)
        {
            string name = delNames[i];

            AssetBundle bundle = _assetBundles[name];
            // Unload(false) keeps assets already taken from the bundle; UnloadUnusedAssets below
            // then frees the ones nothing references.
            bundle.Unload(false);
            _assetBundles.Remove(name);

            if (isDebug)
                Debug.Log("unload assetbundle: " + name);


            request.progress = i * 1.0f / count;
            yield return null;
        }


        Resources.UnloadUnusedAssets();
        request.progress = 1.0f;
        request.isDone = true;
    }




    public AssetBundle GetAssetBundle(string name)
    {
        // Lower-cased to match the keys; a missing bundle logs an error and returns null.
        name = name.ToLower();
        AssetBundle _assetbundle;
        if (_assetBundles.TryGetValue(name, out _assetbundle))
        {
            return _assetbundle;
        }
        else
        {
            Debug.LogError("AssetBundle 还未加载:" + name);
            return null;
        }
    }

    string GetPath(string name)
    {
        string path = Application.streamingAssetsPath + "/" + SUB_PATH + "/" + name;
        if (!path.Contains("file://"))
        {
            path = "file://" + path;
        }

        return path;
    }







    /// <summary>
    /// 异步加载Assets文件夹
    /// <param name="assetBundleName">AB包名称</param>
    /// <param name="folderName">文件夹名称</param>
    /// </summary> 
    public MyLoadAsync LoadFolder(string assetBundleName, string folderName, string loadType)
    {
        // The nested dictionaries are created before the coroutine starts, so LoadFolderTask fills
        // the same folder dictionary that GetAsset reads.
        folderName = folderName.ToLower();
        assetBundleName = assetBundleName.ToLower();


        if (loadType == LOAD_TYPE_LAZY)
        {
            string fullName = assetBundleName + "/" + folderName;
            if (!lazyFolderNames.Contains(fullName))
            {
                lazyFolderNames.Add(fullName);
            }
        }



        Dictionary<string, Dictionary<string, UnityEngine.Object>> abFolders;
        if (!_assetBundleFolders.TryGetValue(assetBundleName, out abFolders))
        {
            abFolders = new Dictionary<string, Dictionary<string, UnityEngine.Object>>();
            _assetBundleFolders[assetBundleName] = abFolders;
        }


        Dictionary<string, UnityEngine.Object> abFolder;
        if (!abFolders.TryGetValue(folderName, out abFolder))
        {
            abFolder = new Dictionary<string, UnityEngine.Object>();
            abFolders[folderName] = abFolder;
        }
        MyLoadAsync request = new MyLoadAsync();
        StartCoroutine(LoadFolderTask(assetBundleName, folderName, loadType, abFolder, request));
        return request;
    }

    IEnumerator LoadFolderTask(string assetBundleName, string folderName, string loadType, Dictionary<string, UnityEngine.Object> abFolder, MyLoadAsync request)
    {
        //加载ab
        MyLoadAsync loadAssetBundle = LoadAssetBundleAsync(assetBundleName, loadType);
        while (!loadAssetBundle.isDone)
        {
            // Bundle loading maps to 0–0.3 of the folder's progress, and asset loading maps to
            // 0.3–1.
            request.progress = loadAssetBundle.progress * 0.3f;
            yield return null;
        }
        // Throws if the loaded bundle's own name differs from the lower-cased requested name.
        AssetBundle bundle = _assetBundles[assetBundleName];
        request.progress = 0.3f;


        if (loadType == LOAD_TYPE_NULL)
        {
            //读取Assets下的所有AssetName
            string[] names = bundle.GetAllAssetNames();

            //文件夹路径
            string path;
            if (StringTool.IsNullOrEmpty(folderName))
            {
                // The match prefix is the bundle's directory, or that directory plus the folder.
                // Contains also matches files in deeper subfolders, and a file name seen twice
                // keeps its first asset.
                path = ASSE_PATH + assetBundleName + "/";
            }
            else
            {
                path = ASSE_PATH + assetBundleName + "/" + folderName + "/";
            }

            for (int i = 0; i < names.Length; i++)
            {
                string ext = System.IO.Path.GetExtension(names[i]).ToLower();
                //读取路径包含该文件夹的文件，不包括.mat
                if (names[i].Contains(path) && ext != ".mat")
                {
                    string name = System.IO.Path.GetFileNameWithoutExtension(names[i]).ToLower();

                    //不重复读取
                    if (!abFolder.ContainsKey(name))
                    {
                        // Loaded as Object, an image gives its main asset, the texture. Image
                        // files are then reloaded as Sprite, which replaces the texture only when
                        // a sprite exists.
                        UnityEngine.Object asset = bundle.LoadAsset<UnityEngine.Object>(names[i]);
                        abFolder.Add(name, asset);

                        //修改精灵类型
                        if (ext == ".png" || ext == ".jpg" || ext == ".psd")
                        {
                            asset = bundle.LoadAsset<Sprite>(names[i]);
                            if (asset != null)
                            {
                                abFolder[name] = asset;
                            }
                        }

                       


                        // One frame per newly loaded asset spreads the work across frames.
                        yield return null;
                    }
                }


                // With 10 asset names, after index 4 progress is 0.3 + 5 × 0.07 = 0.65.
                request.progress = 0.3f + (i + 1f) * 0.7f / names.Length;
            }
        }
        else
        {
            // Lazy folders load nothing now; GetAsset fills them on demand.
            yield return null;
        }



        if (isDebug)
            Debug.Log("load folder: " + assetBundleName + "/" + folderName + " type:" + loadType);


        request.progress = 1;
        request.isDone = true;
    }




    /// <summary>
    /// 释放Assets文件夹
    /// </summary>
    public MyLoadAsync UnLoadFolder(string[] folders)
    {
        // Clearing both lists means UnLoadAssetBundles spares no bundle and GetAsset stops
        // lazy-loading until LoadFolder registers folders again.
        lazyFolderNames.Clear();
        lazyBundleNames.Clear();
        MyLoadAsync request = new MyLoadAsync();
        StartCoroutine(UnLoadFolderTask(request, folders));
        return request;
    }

    IEnumerator UnLoadFolderTask(MyLoadAsync request, string[] folders)
    {
        // 保留的
        List<string> hasKey = new List<string>();
        for (int i = 0; i < folders.Length; i++)
        {
            // Each entry needs at least two slashes, "bundle/folder/file". Only an entry with an
            // empty file part, like "ui/icons/", keeps that folder.
            string[] _params = folders[i].ToLower().Split('/');
            string abName = _params[0];
            string folderName = _params[1];
            string fileName = _params[2];

            if (fileName == string.Empty)
            {
                hasKey.Add(abName + "/" + folderName);
            }
        }


        //key为“名字/文件夹”
        List<string> delKey = new List<string>();
        int count = _assetBundleFolders.Count;
        int index = 0;
        // The keys are copied so the dictionary can be read across yields; this pass covers
        // progress 0–0.3.
        foreach (string abName in new List<string>(_assetBundleFolders.Keys))
        {
            Dictionary<string, Dictionary<string, UnityEngine.Object>> keys = _assetBundleFolders[abName];
            foreach (string folderName in keys.Keys)
            {
                string key = abName + "/" + folderName;
                if (!hasKey.Contains(key))
                {
                    delKey.Add(key);
                }
            }

            index++;
            request.progress = index * 0.3f / count;
            yield return null;
        }

        // Only cached references are dropped here; a bundle entry goes when its last folder is
        // removed, and the bundles themselves stay loaded until UnLoadAssetBundles.
        for (int i = 0; i < delKey.Count; i++)
        {
            string abName = delKey[i].Split('/')[0];
            string folderName = delKey[i].Split('/')[1];

            _assetBundleFolders[abName].Remove(folderName);

            if (isDebug)
                Debug.Log("unload folder: " + abName + "/" + folderName);

            if (_assetBundleFolders[abName].Count == 0)
            {
                _assetBundleFolders.Remove(abName);
            }




            request.progress = 0.3f + i * 0.7f / delKey.Count;
            yield return null;
        }

        request.progress = 1;
        request.isDone = true;
    }






    /// <summary>
    /// Throws if LoadFolder never registered the bundle or folder. A missing asset returns null,
    /// unless the folder is lazy: then it is loaded from the bundle by the name as given and cached
    /// under the lower-case key.
    /// </summary>
    public T GetAsset<T>(string assetBundleName, string folderName, string name) where T : UnityEngine.Object
    {
        folderName = folderName.ToLower();
        assetBundleName = assetBundleName.ToLower();
        string lowerName = name.ToLower();


        Dictionary<string, Dictionary<string, UnityEngine.Object>> abFolders;
        if (!_assetBundleFolders.TryGetValue(assetBundleName, out abFolders))
        {
            throw new Exception("未加载assetBundle:" + assetBundleName + "/" + folderName + "/" + name);
        }


        Dictionary<string, UnityEngine.Object> abFolder;
        if (!abFolders.TryGetValue(folderName, out abFolder))
        {
            throw new Exception("未加载ABFolder:" + assetBundleName + "/" + folderName + "/" + name);
        }

        UnityEngine.Object obj = null;

        if (!abFolder.TryGetValue(lowerName, out obj))
        {
            //懒加载
            string foldeKey = assetBundleName + "/" + folderName;
            if (lazyFolderNames.Contains(foldeKey))
            {
                AssetBundle bundle = GetAssetBundle(assetBundleName);
                obj = bundle.LoadAsset<T>(name);
                if (obj != null)
                {
                    abFolder[lowerName] = obj;
                    if (isDebug)
                        Debug.Log("lazy load:" + assetBundleName + "/" + folderName + "/" + name);

                    return (T)obj;
                }
            }


            return null;
        }

        return (T)obj;
    }

}
