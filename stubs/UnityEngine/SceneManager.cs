// Stand-in for Unity's scene manager: keeps the names of the loaded scenes. Scenes are not written,
// so a loaded scene is empty.
namespace UnityEngine.SceneManagement;

public struct Scene { public string name; }

public enum LoadSceneMode { Single, Additive }

public static class SceneManager
{
	public static readonly List<string> loaded = new();
	internal static string active;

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

	public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
	{
		LoadScene(sceneName, mode);
		return new AsyncOperation();
	}

	public static AsyncOperation UnloadSceneAsync(Scene scene)
	{
		loaded.Remove(scene.name);
		return new AsyncOperation();
	}

	public static Scene GetActiveScene() => new Scene { name = active };
	public static Scene GetSceneByName(string name) => new Scene { name = loaded.Contains(name) ? name : null };
	public static Scene GetSceneAt(int index) => new Scene { name = loaded[index] };
	public static bool SetActiveScene(Scene scene) => (active = scene.name) != null;
}
