// Stand-in for Unity: scene loading and Resources over assets the host registers.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Single destroys every root not kept by DontDestroyOnLoad, then raises sceneLoaded;
        /// Additive only raises it.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.LoadScene(sceneName, mode, false);
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// The asset registered under that path; for a GameObject asset and a component type, that
        /// component.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (!Engine.Assets.TryGetValue(path, out var asset))
                return null;

            if (asset is T found)
                return found;

            return asset is GameObject gameObject && typeof(Component).IsAssignableFrom(typeof(T))
                ? gameObject.GetComponent<T>()
                : null;
        }
    }
}
