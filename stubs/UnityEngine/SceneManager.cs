// A stand-in for the Unity engine: the scene manager, with the scenes that the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public struct Scene {
    public string name;
}

public static class SceneManager {
    public static readonly List<(string name, Func<IEnumerable<GameObject>> build)> scenes = new();
    internal static int? pending;
    internal static string active;

    public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

    /// <summary>
    /// An unknown name queues index -1; Unity logs an error instead.
    /// </summary>
    public static void LoadScene(string sceneName) => LoadScene(scenes.FindIndex(s => s.name == sceneName));

    public static Scene GetActiveScene() => new Scene { name = active };
}
