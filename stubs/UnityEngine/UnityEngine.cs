// Plain stand-in for the Unity engine: what src/ uses, and Frame.Step for the host to step frames.
// Nothing is rendered or played.
using System.Collections;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
	public static T Instantiate<T>(T original) where T : Object
	{
		var component = original as Component;
		var copy = Copy(component?.gameObject ?? original as GameObject, null);
		return (T)(component == null ? copy : (Object)copy.components[component.gameObject.components.IndexOf(component)]);
	}

	public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
	{
		T copy = Instantiate(original);
		var t = (copy as GameObject)?.transform ?? (copy as Component).transform;
		(t.position, t.rotation) = (position, rotation);
		return copy;
	}

	// The copy, with its components and children, wakes like a new object.
	static GameObject Copy(GameObject original, Transform parent)
	{
		// Awake and Start of the copy wait for the next Frame.Step here, while Unity runs Awake
		// inside Instantiate for an active object.
		var g = (GameObject)original.MemberwiseClone();
		g.name += parent == null ? "(Clone)" : "";
		g.dontDestroy = false;
		g.components = original.components.Select(c =>
		{
			var k = (Component)c.MemberwiseClone();
			(k.gameObject, k.woken, k.started) = (g, false, false);
			return k;
		}).ToList();
		g.transform.children = new();
		g.transform.parent = parent;
		GameObject.all.Add(g);
		foreach (var child in original.transform.children)
			Copy(child.gameObject, g.transform);
		return g;
	}

	// Ends a game object once t seconds have passed; a material holds nothing to free here.
	public static void Destroy(Object obj, float t)
	{
		// Only a game object is ended; a component passed here stays, where Unity would remove it
		// from its object.
		if (obj is GameObject g)
			g.endAt = Time.time + t;
	}

	public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).dontDestroy = true;
}

public class GameObject : Object
{
	// Every live object, in the order made and run.
	public static readonly List<GameObject> all = new();
	public string name, tag = "Untagged";
	public bool activeSelf { get; private set; } = true;
	internal bool dontDestroy, ended;
	internal float endAt = float.PositiveInfinity;
	internal List<Component> components = new();

	public GameObject(string name)
	{
		this.name = name;
		AddComponent<Transform>();
		all.Add(this);
	}

	public Transform transform => (Transform)components[0];
	public bool activeInHierarchy => activeSelf && !ended && (transform.parent?.gameObject.activeInHierarchy ?? true);
	internal bool kept => transform.parent?.gameObject.kept ?? dontDestroy;
	internal void End()
	{
		all.Remove(this);
		ended = true;
	}

	/// <summary>
	/// Only the flag changes: no OnEnable or OnDisable runs, unlike Unity.
	/// </summary>
	public void SetActive(bool value) => activeSelf = value;

	public T AddComponent<T>() where T : Component, new()
	{
		var c = new T { gameObject = this };
		components.Add(c);
		return c;
	}

	public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
	/// <summary>
	/// Inactive children are searched too, where Unity's default leaves them out.
	/// </summary>
	public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

	// Prints an error when no component has the method.
	public void SendMessage(string methodName, object value)
	{
		var receivers = components.Select(c => (c, method: c.GetType().GetMethod(methodName, Frame.flags))).Where(r => r.method != null).ToList();
		if (receivers.Count == 0)
			Console.Error.WriteLine($"SendMessage {methodName} has no receiver!");
		receivers.ForEach(r => r.method.Invoke(r.c, new[] { value }));
	}

	/// <summary>
	/// Only an exact name matches, while Unity also takes a path with slashes.
	/// </summary>
	public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	/// <summary>
	/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
	/// </summary>
	public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
}

public class Component : Object
{
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	internal bool woken, started;
	public T GetComponent<T>() => gameObject.GetComponent<T>();
	public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
}

public class MonoBehaviour : Component
{
	public static void print(object message) => Console.WriteLine(message);
}

// Position and rotation are relative to the parent; scale does not carry to children.
public class Transform : Component, IEnumerable
{
	Transform p;
	internal List<Transform> children = new();
	public Vector3 localPosition, localScale = new(1, 1, 1);
	public Quaternion localRotation = Quaternion.identity;

	public Transform parent
	{
		get => p;
		set { p?.children.Remove(this); p = value; value?.children.Add(this); }
	}

	public Vector3 position
	{
		get => p == null ? localPosition : p.position + p.rotation * localPosition;
		set => localPosition = p == null ? value : Quaternion.Inverse(p.rotation) * (value - p.position);
	}

	public Quaternion rotation
	{
		get => p == null ? localRotation : p.rotation * localRotation;
		set => localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value;
	}

	public Vector3 localEulerAngles { set => localRotation = Quaternion.Euler(value.x, value.y, value.z); }
	public void LookAt(Transform target) => LookAt(target.position);
	public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
	// Turns about an axis of its own, by an angle in radians.
	public void RotateAroundLocal(Vector3 axis, float angle) => localRotation *= Quaternion.AngleAxis(angle * 180 / MathF.PI, axis);
	public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
}

public class SerializeField : Attribute { }

public static class Time
{
	public static float time, deltaTime, fixedTime;
}

// The engine's part, done by the host: each Step is one frame.
public static class Frame
{
	internal const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	static double now;
	// What the camera's effects drew to the screen in the last frame.
	public static RenderTexture screen;

	public static void Step(float deltaTime)
	{
		now += deltaTime;
		(Time.time, Time.deltaTime, Time.fixedTime) = ((float)now, deltaTime, (float)(Math.Floor(now / 0.02 + 1e-6) * 0.02));
		foreach (var a in Live().SelectMany(g => g.components).OfType<AudioSource>())
			a.Advance(deltaTime);
		GameObject.all.Where(g => g.endAt <= Time.time).ToList().ForEach(g => g.End());
		SceneManager.EndLoads();
		while (Scripts().FirstOrDefault(s => !s.woken) is MonoBehaviour n)
		{
			n.woken = true;
			Call(n, "Awake");
			Call(n, "OnEnable");
		}
		foreach (var s in Scripts().Where(s => !s.started).ToList())
		{
			s.started = true;
			Call(s, "Start");
		}
		foreach (var s in Scripts().Where(s => s.started))
			Call(s, "Update");
		foreach (var camera in Live().Where(g => g.GetComponent<Camera>() != null))
		{
			screen = new RenderTexture(Screen.width, Screen.height, 24);
			foreach (var s in camera.components.Where(s => s.GetType().GetMethod("OnRenderImage", flags) != null).ToList())
				Call(s, "OnRenderImage", screen, screen = new RenderTexture(Screen.width, Screen.height, 24));
		}
		Input.buttonsDown.Clear();
	}

	// Ends every object and sets the statics back to the start.
	public static void Reset()
	{
		GameObject.all.ToList().ForEach(g => g.End());
		now = 0;
		(Time.time, Time.deltaTime, Time.fixedTime, Application.quitCalled, screen) = (0, 0, 0, false, null);
		Input.axes.Clear();
		Input.keys.Clear();
		SceneManager.loaded.Clear();
		SceneManager.active = null;
		SceneManager.loads.Clear();
	}

	static IEnumerable<GameObject> Live() => GameObject.all.ToList().Where(g => g.activeInHierarchy);
	static IEnumerable<Component> Scripts() => Live().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());

	// An exception in a callback is printed and the frame goes on.
	static void Call(Component s, string name, params object[] args)
	{
		var method = s.GetType().GetMethod(name, flags);
		try { method?.Invoke(s, args.Take(method.GetParameters().Length).ToArray()); }
		catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
	}
}

public record struct Vector3(float x, float y, float z)
{
	public static Vector3 up => new(0, 1, 0);
	public static Vector3 forward => new(0, 0, 1);
	public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
	public Vector3 normalized => magnitude > 1e-5f ? 1 / magnitude * this : default;
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => a + -1 * b;
	public static Vector3 operator *(float d, Vector3 a) => new(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(Vector3 a, float d) => d * a;
	public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
}

public record struct Vector4(float x, float y, float z, float w)
{
	public override string ToString() => $"({x:F2}, {y:F2}, {z:F2}, {w:F2})";
}

public record struct Quaternion(float x, float y, float z, float w)
{
	public static Quaternion identity => new(0, 0, 0, 1);

	public static Quaternion AngleAxis(float angle, Vector3 axis)
	{
		var n = MathF.Sin(angle * MathF.PI / 360) * axis.normalized;
		return new(n.x, n.y, n.z, MathF.Cos(angle * MathF.PI / 360));
	}

	// Turns about z, then x, then y, in degrees.
	public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, new(1, 0, 0)) * AngleAxis(z, Vector3.forward);

	// Faces forward with the world's up kept up.
	public static Quaternion LookRotation(Vector3 forward)
	{
		var f = forward.normalized;
		return Euler(-MathF.Asin(Math.Clamp(f.y, -1, 1)) * 180 / MathF.PI, MathF.Atan2(f.x, f.z) * 180 / MathF.PI, 0);
	}

	public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);

	public static Quaternion operator *(Quaternion a, Quaternion b) => new(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
		a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
		a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
		a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

	public static Vector3 operator *(Quaternion q, Vector3 v)
	{
		var u = new Vector3(q.x, q.y, q.z);
		var t = 2 * Vector3.Cross(u, v);
		return v + q.w * t + Vector3.Cross(u, t);
	}
}

public record struct Color(float r, float g, float b, float a = 1);

public static class Mathf
{
	public const float Deg2Rad = MathF.PI / 180;
	public static float Sin(float f) => MathF.Sin(f);
	public static float Cos(float f) => MathF.Cos(f);
	public static float Abs(float f) => MathF.Abs(f);
	public static float Max(float a, float b) => MathF.Max(a, b);
}

public static class Random
{
	public static float Range(float min, float max) => min + System.Random.Shared.NextSingle() * (max - min);
}

public enum KeyCode { None = 0, Escape = 27 }

public enum FFTWindow { Blackman = 4 }

// Set by the host; buttonsDown empties after each frame.
public static class Input
{
	public static readonly Dictionary<string, float> axes = new();
	public static readonly HashSet<KeyCode> keys = new();
	public static readonly HashSet<int> buttonsDown = new();
	public static Vector3 mousePosition;
	public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
	public static bool GetKey(KeyCode key) => keys.Contains(key);
	public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
}

public static class Screen
{
	public static int width = 640, height = 360;
	// 0, as the platform can't report it.
	public static float dpi => 0;
}

public static class Application
{
	// Set by Quit, for the host to end the run.
	public static bool quitCalled;
	public static void Quit() => quitCalled = true;
	/// <summary>
	/// Prints the address instead of opening it, as Unity does.
	/// </summary>
	public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
}

public static class Cursor
{
	public static bool visible = true;
}

// The host hands it mono samples; time advances while it plays.
public class AudioSource : Component
{
	public float[] samples = new float[0];
	public int frequency = 44100;
	public float time;
	public bool loop;
	public bool isPlaying { get; private set; }
	public void Play() => isPlaying = true;
	public void Pause() => isPlaying = false;
	public void UnPause() => isPlaying = true;

	internal void Advance(float deltaTime)
	{
		float length = (float)samples.Length / frequency;
		time += isPlaying ? deltaTime : 0;
		if (time >= length && loop)
			time %= length;
		else if (time >= length)
			(time, isPlaying) = (length, false);
	}

	// The magnitudes of the Blackman-windowed DFT of the last 2 * data.Length samples.
	public void GetSpectrumData(float[] data, int channel, FFTWindow window)
	{
		int m = 2 * data.Length, start = (int)(time * frequency) - m;
		var x = new double[m];
		var cos = new double[m];
		for (int i = 0; i < m; i++)
		{
			x[i] = start + i >= 0 && start + i < samples.Length ? samples[start + i] * (0.42 - 0.5 * Math.Cos(2 * Math.PI * i / (m - 1)) + 0.08 * Math.Cos(4 * Math.PI * i / (m - 1))) : 0;
			cos[i] = Math.Cos(2 * Math.PI * i / m);
		}
		for (int k = 0; k < data.Length; k++)
		{
			double re = 0, im = 0;
			for (int i = 0; i < m; i++)
				(re, im) = (re + x[i] * cos[k * i % m], im + x[i] * cos[(k * i + m / 4) % m]);
			data[k] = (float)(Math.Sqrt(re * re + im * im) / data.Length);
		}
	}
}

public class AudioLowPassFilter : Component { public float cutoffFrequency = 5000; }
public class AudioHighPassFilter : Component { public float cutoffFrequency = 5000; }

public class Material : Object
{
	// What was set, by property name, for the host to read.
	public readonly Dictionary<string, object> values;
	/// <summary>
	/// The shader is dropped, so every material starts with no values, whatever shader it is given.
	/// </summary>
	public Material(Shader shader) => values = new();
	public Material(Material source) => values = new(source?.values ?? new());
	public Color color { get => (Color)values.GetValueOrDefault("_Color", new Color(1, 1, 1)); set => values["_Color"] = value; }
	public void SetFloat(string name, float value) => values[name] = value;
	public void SetVector(string name, Vector4 value) => values[name] = value;
	public void SetTexture(string name, Texture value) => values[name] = value;
}

public class Shader : Object
{
	/// <summary>
	/// Any name gives a new shader, where Unity gives null for a shader it can't find.
	/// </summary>
	public static Shader Find(string name) => new();
}

public class Texture : Object
{
	public int width, height;
}

public class RenderTexture : Texture
{
	public int depth;
	// What Graphics.Blit last drew here, and with which material.
	public Texture drawnFrom;
	public Material drawnWith;
	public RenderTexture(int width, int height, int depth) => (this.width, this.height, this.depth) = (width, height, depth);
}

public static class Graphics
{
	public static void Blit(Texture source, RenderTexture dest, Material mat = null) => (dest.drawnFrom, dest.drawnWith) = (source, mat);
}

public class Renderer : Component
{
	public Material sharedMaterial;
	Material own;
	Renderer ownedBy;

	// Its own copy of sharedMaterial, made on first use.
	public Material material
	{
		get
		{
			if (ownedBy != this)
				(own, ownedBy) = (new Material(sharedMaterial), this);
			return own;
		}
	}
}

public class Camera : Component
{
	public float fieldOfView = 60;

	// The first active camera tagged MainCamera.
	public static Camera main => GameObject.all.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

	// A perspective ray through a screen point, in pixels.
	public Ray ScreenPointToRay(Vector3 pos)
	{
		float h = MathF.Tan(fieldOfView * MathF.PI / 360);
		var direction = new Vector3((2 * pos.x / Screen.width - 1) * h * Screen.width / Screen.height, (2 * pos.y / Screen.height - 1) * h, 1);
		return new Ray { origin = transform.position, direction = (transform.rotation * direction).normalized };
	}
}

public struct Ray { public Vector3 origin, direction; }

public struct RaycastHit { public Vector3 point, normal; }

public static class Physics
{
	// Hits the ground plane y = 0, the only collider of this stand-in.
	public static bool Raycast(Ray ray, out RaycastHit hitInfo)
	{
		float t = -ray.origin.y / ray.direction.y;
		hitInfo = new RaycastHit { point = ray.origin + t * ray.direction, normal = Vector3.up };
		return t > 0 && t < float.PositiveInfinity;
	}
}

public class TextMesh : Component { public string text; }

public class AsyncOperation
{
	public event Action<AsyncOperation> completed;
	internal void Done() => completed?.Invoke(this);
}
