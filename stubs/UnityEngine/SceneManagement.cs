// Stand-in for the Unity engine's scene manager (UnityEngine.SceneManagement). The host registers
// a builder for each build index; a load drops every object and runs the builder, then Awake and
// OnEnable on each active object. Written from the game's scripts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static int activeIndex = -1;
        internal static int requested = -1;

        /// <summary>Host API: the code that builds the scene at this build index.</summary>
        public static void AddScene(int buildIndex, Action build) => builders[buildIndex] = build;

        public static Scene GetActiveScene() => new Scene { buildIndex = activeIndex };

        /// <summary>Inside a frame the load waits for the frame's end.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (Engine.inFrame) requested = sceneBuildIndex;
            else Load(sceneBuildIndex);
        }

        public static void LoadSceneAsync(int sceneBuildIndex) => LoadScene(sceneBuildIndex);

        internal static void Load(int index)
        {
            requested = -1;
            Engine.Unload();
            activeIndex = index;
            builders[index]();
            Engine.loading = false;
            foreach (var o in Engine.Live())
                foreach (var behaviour in o.components.OfType<MonoBehaviour>().ToList())
                    Engine.Wake(behaviour);
        }
    }
}
