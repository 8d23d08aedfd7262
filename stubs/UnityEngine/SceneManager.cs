// Stand-in for Unity's scene manager: keeps the names of the loaded scenes, which are empty.
namespace UnityEngine.SceneManagement;

public struct Scene { public string name; }

public enum LoadSceneMode { Single, Additive }

public static class SceneManager
{
	public static readonly List<string> loaded = new();
	internal static string active;
	internal static readonly List<Action> loads = new();

	// A Single load ends every object that DontDestroyOnLoad did not keep.
	public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
	{
		if (mode == LoadSceneMode.Single)
		{
			foreach (var g in GameObject.all.Where(g => !g.kept).ToList())
				g.End();
			loaded.Clear();
			active = sceneName;
		}
		loaded.Add(sceneName);
	}

	// Loads in the next frame, then calls completed.
	public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
	{
		var op = new AsyncOperation();
		loads.Add(() => { LoadScene(sceneName, mode); op.Done(); });
		return op;
	}

	// Run by each frame.
	internal static void EndLoads()
	{
		var ending = loads.ToList();
		loads.Clear();
		ending.ForEach(load => load());
	}

	public static AsyncOperation UnloadSceneAsync(Scene scene)
	{
		loaded.Remove(scene.name);
		return new AsyncOperation();
	}

	public static Scene GetActiveScene() => new Scene { name = active };
	public static Scene GetSceneByName(string name) => new Scene { name = loaded.Contains(name) ? name : null };
	public static Scene GetSceneAt(int index) => new Scene { name = loaded[index] };
	public static bool SetActiveScene(Scene scene) => loaded.Contains(scene.name) ? (active = scene.name) != null : throw new ArgumentException("the scene is not loaded");
}
