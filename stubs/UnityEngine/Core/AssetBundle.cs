// Part of the stand-in for Unity's engine (UnityEngine): AssetBundle and its manifest, holding blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();

        internal AssetBundle(string path)
        {
            name = Path.GetFileName(path ?? "").ToLowerInvariant();
        }

        // No bundle file ships: any path gives an empty bundle named after its file.
        public static AssetBundle LoadFromFile(string path)
        {
            return new AssetBundle(path);
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        public Object LoadAsset(string name, Type type)
        {
            if (type == typeof(AssetBundleManifest))
                return new AssetBundleManifest { name = name };
            string key = type.FullName + ":" + name;
            Object asset;
            if (!m_Assets.TryGetValue(key, out asset) || asset == null)
            {
                asset = Placeholders.Create(type, name);
                m_Assets[key] = asset;
            }
            return asset;
        }

        // The names of the assets the bundle holds: none, since no art ships.
        public string[] GetAllAssetNames()
        {
            return new string[0];
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in m_Assets.Values)
                    Engine.DestroyNow(o);
            }
            m_Assets.Clear();
            m_Destroyed = true;
        }
    }

    public class AssetBundleManifest : Object
    {
        internal AssetBundleManifest()
        {
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            return new string[0];
        }
    }
}
