// Part of the stand-in for Unity's engine (UnityEngine.SceneManagement): SceneManager, loading scenes that the host's builders create.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private sealed class Load
        {
            internal string name;
            internal LoadSceneMode mode;
            internal AsyncOperation operation;
            internal bool async;
        }

        /// <summary>
        /// A scene can be loaded only when a builder is registered under its name here, whereas
        /// Unity checks the build settings and loaded asset bundles.
        /// </summary>
        internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        private static readonly List<Load> s_Loads = new List<Load>();
        private static readonly List<Scene> s_Loaded = new List<Scene>();
        private static int s_NextHandle = 1;
        private static Scene s_Active;
        private static Scene s_DontDestroyOnLoad;

        /// <summary>
        /// Only this event is raised, while Unity's SceneManager also raises sceneUnloaded and
        /// activeSceneChanged.
        /// </summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static Scene DontDestroyOnLoadScene
        {
            get
            {
                if (s_DontDestroyOnLoad.m_Handle == 0)
                    s_DontDestroyOnLoad = new Scene(s_NextHandle++, "DontDestroyOnLoad");
                return s_DontDestroyOnLoad;
            }
        }

        public static Scene GetActiveScene()
        {
            if (s_Active.m_Handle == 0)
            {
                // Objects made before any scene loads live in an untitled first scene.
                s_Active = new Scene(s_NextHandle++, "");
                s_Loaded.Add(s_Active);
            }
            return s_Active;
        }

        // Loads at the start of the next frame, as Unity does.
        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (Known(sceneName))
                s_Loads.Add(new Load { name = sceneName, mode = mode, operation = new AsyncOperation() });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Known(sceneName))
                return null;
            Load load = new Load { name = sceneName, mode = mode, operation = new AsyncOperation(), async = true };
            s_Loads.Add(load);
            return load.operation;
        }

        private static bool Known(string sceneName)
        {
            if (sceneName != null && s_Builders.ContainsKey(sceneName))
                return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        // Called once a frame: a load reaches 0.9 over a few frames, then activates when allowed. Loads go one
        // at a time, in order; a load asked for while a scene activates waits for the next frame.
        internal static void Progress()
        {
            int count = s_Loads.Count;
            for (int i = 0; i < count && s_Loads.Count > 0; i++)
            {
                Load load = s_Loads[0];
                AsyncOperation op = load.operation;
                if (load.async && op.m_Progress < 0.9f)
                {
                    // Progress climbs a fixed 0.3 each frame, whereas Unity's follows the actual
                    // loading.
                    op.m_Progress = Math.Min(0.9f, op.m_Progress + 0.3f);
                    return;
                }
                op.m_Progress = 0.9f;
                if (!op.allowSceneActivation)
                    return;
                s_Loads.RemoveAt(0);
                Activate(load.name, load.mode);
                op.Complete();
            }
        }

        private static void Activate(string name, LoadSceneMode mode)
        {
            Scene scene = new Scene(s_NextHandle++, name);
            if (mode == LoadSceneMode.Single)
            {
                Scene keep = DontDestroyOnLoadScene;
                Engine.DestroySceneObjects(go => go.m_Scene != keep);
                s_Loaded.Clear();
            }
            s_Loaded.Add(scene);
            // An additive load becomes the active scene here too, while in Unity it leaves the
            // active scene as it was.
            s_Active = scene;
            Engine.s_Suspended++;
            try
            {
                s_Builders[name]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Engine.s_Suspended--;
            }
            Engine.ActivateDeferred();
            Action<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler == null)
                return;
            try
            {
                handler(scene, mode);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Reset()
        {
            s_Loads.Clear();
            s_Loaded.Clear();
            s_Active = default(Scene);
            s_DontDestroyOnLoad = default(Scene);
            sceneLoaded = null;
        }
    }
}
