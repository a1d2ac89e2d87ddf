// Stand-in for UnityEngine.SceneManagement and AsyncOperation: the host registers each scene's
// builder by name and build index; a load destroys the old scene's objects, builds the new one
// and wakes it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        internal readonly List<GameObject> _roots = new List<GameObject>();

        public string name { get; internal set; }
        public int buildIndex { get; internal set; }

        public GameObject[] GetRootGameObjects() => _roots.ToArray();
    }

    public static class SceneManager
    {
        private static readonly List<(string name, int index, Action build)> _scenes = new List<(string, int, Action)>();
        private static AsyncOperation _pending;

        /// <summary>Host side: what Unity's build settings hold.</summary>
        public static void AddScene(string name, int buildIndex, Action build) => _scenes.Add((name, buildIndex, build));

        public static Scene GetActiveScene() => Engine.ActiveScene;

        public static void LoadScene(int sceneBuildIndex) => Load(_scenes.First(s => s.index == sceneBuildIndex));

        public static void LoadScene(string sceneName) => Load(_scenes.First(s => s.name == sceneName));

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var scene = _scenes.First(s => s.name == sceneName);
            _pending = new AsyncOperation(() => Load(scene));
            return _pending;
        }

        /// <summary>Called at the end of each frame: the pending load finishes loading, then swaps
        /// in once its activation is allowed.</summary>
        internal static void ActivatePending()
        {
            var op = _pending;
            if (op is null) return;
            if (op.progress < 0.9f) op.progress = 0.9f;
            else if (op.allowSceneActivation)
            {
                _pending = null;
                op.Activate();
            }
        }

        private static void Load((string name, int index, Action build) scene)
        {
            _pending = null;
            Engine.LoadScene(new Scene { name = scene.name, buildIndex = scene.index }, scene.build);
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private readonly Action _activate;

        internal AsyncOperation(Action activate) { _activate = activate; }

        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; private set; }

        internal void Activate()
        {
            _activate();
            progress = 1f;
            isDone = true;
        }
    }
}
