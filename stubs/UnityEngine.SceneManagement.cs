// Stand-in for the Unity engine's scene loading (namespace UnityEngine.SceneManagement): the host
// registers a builder for each scene name, which a load runs in place of the scene file.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static readonly Dictionary<string, (int buildIndex, Action build)> scenes = new Dictionary<string, (int, Action)>();
        internal static string pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Stand-in only: what loading the scene of that name builds.</summary>
        public static void Register(string sceneName, int buildIndex, Action build) { scenes[sceneName] = (buildIndex, build); }

        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName) { pending = sceneName; }

        // Destroys every object not kept by DontDestroyOnLoad, builds the scene, then wakes the new
        // objects in creation order.
        internal static void LoadPending()
        {
            if (pending == null) return;
            Scene scene = new Scene { name = pending, buildIndex = scenes[pending].buildIndex };
            pending = null;
            foreach (GameObject go in Engine.objects.Where(go => go.transform.parent is null && !go.kept).ToList()) Object.Destroy(go);
            int first = Engine.objects.Count;
            Engine.loading = true;
            try
            {
                scenes[scene.name].build();
            }
            finally
            {
                Engine.loading = false;
            }
            foreach (GameObject go in Engine.objects.GetRange(first, Engine.objects.Count - first))
                foreach (Component c in go.components.Where(c => !c.awoken && go.activeInHierarchy).ToList()) Engine.Wake(c);
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }
    }
}
