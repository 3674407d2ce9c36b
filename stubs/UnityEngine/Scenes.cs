// Stand-in for the Unity engine's UI text and scene loading (UnityEngine.UI, UnityEngine.SceneManagement).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();

        // Host only: the builder that makes the objects of the scene with that build index.
        public static void Register(int sceneBuildIndex, Action build) => builders[sceneBuildIndex] = build;

        // Host only: runs one frame of 1/60 s, scaled by Time.timeScale.
        public static void Frame() => MonoBehaviour.Frame();

        public static void LoadScene(int sceneBuildIndex)
        {
            Console.WriteLine("[engine] scene " + sceneBuildIndex + " loads");
            foreach (var root in GameObject.all.Where(g => g.transform.parent == null && !g.kept).ToList())
                root.Remove();
            GameObject.loading = true;
            builders[sceneBuildIndex]();
            GameObject.loading = false;
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.awoke))
                behaviour.Wake();
        }
    }
}
