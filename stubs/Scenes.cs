// Stand-in for the engine's UnityEngine.UI and UnityEngine.SceneManagement parts; see Engine.cs.
using System;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => LoadScene(Array.IndexOf(Engine.scenes, sceneName));

        // Destroys all but the objects kept by DontDestroyOnLoad and has the host build the scene.
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.scenes.Length)
            {
                Console.WriteLine("no such scene in the build");
                return;
            }
            foreach (var o in Engine.objects.Where(o => !o.Within(g => g.keep)).ToList())
            {
                Object.DestroyImmediate(o);
            }
            Engine.scene = sceneBuildIndex;
            Time.timeSinceLevelLoad = 0;
            Engine.build(Engine.scenes[sceneBuildIndex]);
        }

        public static Scene GetActiveScene() => new Scene { name = Engine.scenes[Engine.scene], buildIndex = Engine.scene };
    }
}
