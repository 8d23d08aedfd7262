using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.SceneUtils;
using Xunit;

// The scripts share the stand-in engine's static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests
{
	public ScriptTests()
	{
		// Reset has to come before the load, so that SceneManager.loaded is exactly {"start"},
		// which several asserts compare against.
		Frame.Reset();
		SceneManager.LoadScene("start");
	}

	static T Add<T>(string name = "object") where T : Component, new() => new GameObject(name).AddComponent<T>();
	/// <summary>
	/// Vectors count as equal when they differ by less than 0.001 in length, which absorbs float
	/// rounding in the rotations.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f);
	static List<GameObject> Named(string name) => GameObject.all.Where(g => g.name == name).ToList();

	static string Output(Action action)
	{
		var (output, console, error) = (new StringWriter(), Console.Out, Console.Error);
		Console.SetOut(output);
		// Error output goes to the same buffer, so messages written with Console.Error, such as a
		// failed connection or an exception printed by Frame, are caught too.
		Console.SetError(output);
		action();
		Console.SetOut(console);
		Console.SetError(error);
		return output.ToString();
	}

	[Fact]
	public void CameraSwitchWrapsToTheFirstObjectAndShowsItsName()
	{
		var objects = new[] { new GameObject("a"), new GameObject("b"), new GameObject("c") };
		var cameraSwitch = Add<CameraSwitch>();
		(cameraSwitch.objects, cameraSwitch.text) = (objects, Add<Text>());
		// The step runs Awake and Start of the switch before NextCamera is called.
		Frame.Step(0.1f);
		for (int i = 0; i < 3; i++)
			cameraSwitch.NextCamera();
		Assert.Equal(new[] { true, false, false }, objects.Select(o => o.activeSelf));
		Assert.Equal("a", cameraSwitch.text.text);
	}

	[Fact]
	public void FFTJumpKeepsTheHeightScaleWithin10Percent()
	{
		var jump = Add<FFTJump>();
		// Seventy steps of 0.1 s cover 7 seconds; over them the y scale must reach both ends of
		// the 0.9 to 1.1 range.
		var heights = Enumerable.Range(0, 70).Select(_ => { Frame.Step(0.1f); return jump.transform.localScale.y; }).ToList();
		Assert.InRange(heights.Min(), 0.9f, 0.91f);
		Assert.InRange(heights.Max(), 1.09f, 1.1f);
	}

	[Fact]
	public void GenwordsSpawnsALetterEveryTenthOfASecond()
	{
		var letter = Add<TextMesh>("letter");
		letter.transform.position = new Vector3(1, 2, 3);
		Add<Genwords>().instruction = letter;
		Frame.Step(0.25f);
		Assert.Equal(new[] { "T", "h" }, Named("letter(Clone)").Select(g => g.GetComponent<TextMesh>().text));
		// The second copy is expected 28 units to the right of the template at x 1, with y and z
		// unchanged.
		Near(new Vector3(29, 2, 3), Named("letter(Clone)")[1].transform.position);
	}

	[Fact]
	public void LevelResetReloadsTheFirstLoadedScene()
	{
		// The additive load makes loaded {start, second}; the click must leave only start, the
		// first loaded scene.
		SceneManager.LoadScene("second", LoadSceneMode.Additive);
		Add<LevelReset>().OnPointerClick(new PointerEventData());
		Assert.Equal(new[] { "start" }, SceneManager.loaded);
	}

	[Fact]
	public void MenuIsCopiedOnceAndLoadsScenesAndAddresses()
	{
		var menu = new GameObject("menu");
		menu.AddComponent<SceneAndURLLoader>();
		Add<PauseMenu>("pause").transform.parent = menu.transform;
		Add<MenuSceneLoader>().menuUI = menu;
		Frame.Step(0.1f);
		// The second step checks that the menu is not copied again while MenuSceneLoader's Update
		// keeps running.
		Frame.Step(0.1f);
		var loader = Assert.Single(Named("menu(Clone)")).GetComponent<SceneAndURLLoader>();
		Assert.Contains("https://example.org", Output(() => loader.LoadURL("https://example.org")));
		loader.SceneLoad("next");
		Assert.False(loader.GetComponentInChildren<PauseMenu>().gameObject.activeSelf);
		Assert.Equal(new[] { "next" }, SceneManager.loaded);
	}

	[Fact]
	public void SceneSwitchLoadsTheNextSceneAfterMaxSceneTimeAndKeepsTheMusic()
	{
		var music = new GameObject("music") { tag = "music" };
		var sceneSwitch = Add<SceneSwitch>();
		(sceneSwitch.maxSceneTime, sceneSwitch.nextScene) = (1, "next");
		for (int i = 0; i < 10; i++)
			Frame.Step(0.1f);
		// After ten steps of 0.1 s, time is about 1 s and no switch may have happened; the 0.2 s
		// step takes it past maxSceneTime 1.
		Assert.Equal(new[] { "start" }, SceneManager.loaded);
		Frame.Step(0.2f);
		Assert.Equal(new[] { "next" }, SceneManager.loaded);
		Assert.True(music.activeInHierarchy);

		// A second switch, with its default settings, must not load "never" within ten further
		// seconds.
		Add<SceneSwitch>().nextScene = "never";
		for (int i = 0; i < 10; i++)
			Frame.Step(1);
		Assert.Equal(new[] { "next" }, SceneManager.loaded);
	}

	[Fact]
	public void MoversPutAndPointTheirObjects()
	{
		var (sphere, reversed, back, text, around, chaser) = (Add<SphereJob>(), Add<SphereJob>(), Add<moveback>(), Add<movetext>(), Add<goaround>(), Add<hardcore>());
		reversed.reverse = true;
		text.transform.parent = Add<Transform>("parent");
		text.transform.parent.position = new Vector3(5, 0, 0);
		(around.r, around.d, chaser.tr) = (MathF.PI, 10, Add<Transform>("target"));
		chaser.tr.position = new Vector3(10, 0, 0);
		Frame.Step(0.25f);
		// Steps of 0.25 and 0.26 s put Time.time at 0.51, the t in Sphere and in the text height;
		// fixedTime is floor(0.51 / 0.02) × 0.02 = 0.5 now and floor(0.25 / 0.02) × 0.02 = 0.24 in
		// the frame before.
		Frame.Step(0.26f);

		Vector3 Sphere(Func<float, float> a, Func<float, float> b) => new(4 * a(0.51f * 1.4645623f), 4 * b(0.51f * 2.34534f), 24 + 4 * a(0.51f * 1.6456234f));
		Vector3 Chaser(float fixedTime) => 53 * new Vector3(MathF.Sin(fixedTime * 1.71f), MathF.Sin(fixedTime * 2.31f), MathF.Sin(fixedTime * 1.81f));
		Near(Sphere(MathF.Cos, MathF.Sin), sphere.transform.position);
		Near(Sphere(MathF.Sin, MathF.Cos), reversed.transform.position);
		// 816 is 1600 × 0.51.
		Near(new Vector3(816, 0, 0), back.transform.position);
		// The parent sits at (5, 0, 0), so the text's world position is that plus a height of 2.3
		// × 0.51.
		Near(new Vector3(5, 2.3f * 0.51f, 0), text.transform.position);
		Near(new Vector3(10, 0, 0), around.transform.position);
		Near(Vector3.forward, around.transform.rotation * Vector3.forward);
		// The chaser is expected to face the target from where it stood at fixedTime 0.24, and to
		// stand at its 0.5 point now.
		Near((chaser.tr.position - Chaser(0.24f)).normalized, chaser.transform.rotation * Vector3.forward);
		Near(Chaser(0.5f), chaser.transform.position);
	}

	[Fact]
	public void LogomaxClonesEachChildEverySecondFrameFurtherOut()
	{
		var logo = Add<logomax>();
		Add<Renderer>("part").transform.parent = logo.transform;
		Add<Renderer>("part").transform.parent = logo.transform;
		Frame.Step(0.1f);
		Assert.Empty(Named("part(Clone)"));
		Frame.Step(0.1f);
		// Only the second frame makes copies: one per part, both at z 7.
		Assert.Equal(new[] { 7f, 7f }, Named("part(Clone)").Select(g => MathF.Round(g.transform.position.z, 3)));
		for (int i = 0; i < 40; i++)
			Frame.Step(0.1f);
		var clones = Named("part(Clone)");
		// Forty more steps make 42 frames, every second one copying both parts: 21 × 2 = 42
		// copies; the fourth from the end belongs to the last batch but one.
		Assert.Equal(42, clones.Count);
		Assert.Equal(133f, clones[^4].transform.position.z, 3);
		for (int i = 0; i < 20; i++)
			Frame.Step(0.15f);
		// Twenty slower steps, 3 seconds more, must leave 40 copies alive.
		Assert.Equal(40, Named("part(Clone)").Count);
	}

	class Receiver : MonoBehaviour
	{
		public Transform target;
		/// <summary>
		/// Private on purpose: SendMessage looks methods up with Frame.flags, which include
		/// non-public ones.
		/// </summary>
		void SetTarget(Transform value) => target = value;
	}

	[Fact]
	public void PlaceTargetWithMousePutsTheObjectAboveTheClickedGround()
	{
		var camera = Add<Camera>("camera");
		camera.gameObject.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 10, 0);
		camera.transform.localEulerAngles = new Vector3(90, 0, 0);
		var placer = Add<PlaceTargetWithMouse>();
		placer.setTargetOn = Add<Receiver>().gameObject;
		// The camera looks straight down from a height of 10, and the mouse is at the right edge,
		// halfway up; with a 60 degree field of view the ray hits the ground at x = 10 × tan 30° ×
		// 640 / 360, about 10.26, and the object goes 1.5 above it.
		Input.mousePosition = new Vector3(Screen.width, Screen.height / 2f, 0);
		// Frame.Step clears buttonsDown at the end of each frame, so the click has to be added
		// again before each step.
		Input.buttonsDown.Add(0);
		Frame.Step(0.1f);
		Near(new Vector3(10 * MathF.Tan(MathF.PI / 6) * Screen.width / Screen.height, 1.5f, 0), placer.transform.position);
		Assert.Same(placer.transform, placer.setTargetOn.GetComponent<Receiver>().target);

		// Looking straight up, the ray never meets the ground plane, so the object stays at height
		// 1.5.
		camera.transform.localEulerAngles = new Vector3(-90, 0, 0);
		Input.buttonsDown.Add(0);
		Frame.Step(0.1f);
		Assert.Equal(1.5f, placer.transform.position.y);
	}

	[Fact]
	public void ResolutionAndTimeReachTheMaterials()
	{
		var renderer = Add<Renderer>();
		renderer.sharedMaterial = new Material(Shader.Find("shared"));
		renderer.gameObject.AddComponent<SystemResolution>();
		var screenset = Add<Camera>().gameObject.AddComponent<screenset>();
		Frame.Step(0.5f);

		Assert.Equal(new Vector4(640, 360, 0, 0), renderer.material.values["iResolution"]);
		Assert.Equal(0.5f, renderer.material.values["iGlobalTime"]);
		Assert.Equal(new Vector4(640, 360, 24, 0), screenset.EffectMaterial.values["iResolution"]);
		Assert.Equal(0.5f, screenset.EffectMaterial.values["iGlobalTime"]);
		// After the step, Frame.screen is the last destination handed to OnRenderImage; screenset
		// must have drawn into it with its own material.
		Assert.Same(screenset.EffectMaterial, Frame.screen.drawnWith);
		Assert.NotNull(Frame.screen.drawnFrom);
	}

	// The music object of a scene, playing a tone in bin 12 of the spectrum.
	static AudioSource Music()
	{
		var audio = Add<AudioSource>("music");
		// The tone has 12 cycles every 1024 samples; GetSpectrumData uses a window twice the
		// array's length, so with 512 values it falls in bin 12.
		audio.samples = Enumerable.Range(0, 441000).Select(i => MathF.Sin(2 * MathF.PI * 12 * i / 1024)).ToArray();
		var sync = audio.gameObject.AddComponent<RocketSync>();
		(sync.lowpassfilter, sync.highpassfilter) = (audio.gameObject.AddComponent<AudioLowPassFilter>(), audio.gameObject.AddComponent<AudioHighPassFilter>());
		Add<Text>("state");
		return audio;
	}

	// Starts the editor stand-in, which takes one connection, and steps a row a frame until row.
	static string WithEditor(float row, params string[] keys)
	{
		var editor = new TcpListener(IPAddress.Loopback, 1338);
		// Lets each test bind port 1338 again soon after the previous test's listener stopped.
		editor.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
		editor.Start();
		// A background thread does not keep the test process alive; Serve returns once Stop below
		// makes its accept fail.
		new Thread(() => RocketEditor.Editor.Serve(editor, keys)) { IsBackground = true }.Start();
		try { return Output(() => StepToRow(row)); }
		finally { editor.Stop(); }
	}

	static void StepToRow(float row)
	{
		// Sleeping 20 ms between frames gives the editor thread time to answer before the next row
		// is sent.
		for (Frame.Step(0.25f); RocketSync.row < row; Thread.Sleep(20))
			Frame.Step(0.25f);
	}

	[Fact]
	public void WithoutAnEditorTheMusicWaitsAndThePlayerSteersIt()
	{
		var audio = Music();
		// No editor listens here, so connecting fails, the failure is printed and the music stays
		// paused.
		Assert.Contains("failed connection", Output(() => Frame.Step(0.1f)));
		Assert.False(audio.isPlaying);
		Input.axes["Vertical"] = 1;
		Frame.Step(0.1f);
		Assert.False(audio.isPlaying);
		Input.axes["Vertical"] = -1;
		Frame.Step(0.1f);
		Assert.True(audio.isPlaying);
		(Input.axes["Vertical"], Input.axes["Horizontal"]) = (0, -1);
		Frame.Step(0.1f);
		// Time is expected to stop at 0 rather than go below it.
		Assert.Equal(0, audio.time);

		Input.axes["Horizontal"] = 1;
		Assert.Contains("failed connection", Output(() => Frame.Step(0.1f)));
		// Expected at 1.1 s, with playback stopped.
		Assert.Equal(1.1f, audio.time, 3);
		Assert.False(audio.isPlaying);
		Input.keys.Add(KeyCode.Escape);
		Frame.Step(0.1f);
		Assert.True(Application.quitCalled);
	}

	[Fact]
	public void TracksFromTheEditorDriveFiltersScenesAndTheEnd()
	{
		var audio = Music();
		var sync = audio.GetComponent<RocketSync>();
		// At 4 rows a second, row 7 is 1.75 s; Scene is 0 up to row 8, 1 from row 8 and 11 from
		// row 12.
		WithEditor(7, "lowpassfilter 0 500 0", "highpassfilter 0 40 0", "Scene 0 0 0", "Scene 8 1 0", "Scene 12 11 0");
		Assert.Equal(audio.time * 4, RocketSync.row);
		Assert.Equal((500, 40), (sync.lowpassfilter.cutoffFrequency, sync.highpassfilter.cutoffFrequency));
		Assert.Equal(new[] { "start" }, SceneManager.loaded);
		// Reaching row 9 must load scenery1 without any exception being printed.
		Assert.DoesNotContain("Exception", Output(() => StepToRow(9)));
		Assert.Equal(new[] { "scenery1" }, SceneManager.loaded);
		var marker = new GameObject("marker");
		StepToRow(11);
		// An object made after that load must survive up to row 11, so no further Single load may
		// happen before it.
		Assert.True(marker.activeInHierarchy);
		StepToRow(12);
		Assert.False(Application.quitCalled);
		Frame.Step(0.25f);
		// The change at row 12 is expected to take one more frame, which loads scenery11 and
		// quits.
		Assert.Equal(("scenery11", true), (SceneManager.GetActiveScene().name, Application.quitCalled));
	}

	[Fact]
	public void CameraEffectsGetTracksAndSpectrumAndDrawWhereTheySay()
	{
		Music();
		var camera = Add<Camera>();
		var world = camera.gameObject.AddComponent<FragmentWorld>();
		(world.EffectMaterial, world.RT) = (new Material(Shader.Find("world")), new RenderTexture(64, 32, 16));
		var toScreen = camera.gameObject.AddComponent<ToScreen>();
		toScreen.dummy = new RenderTexture(64, 32, 16);
		// Every key is at row 0, so each track holds its value from the first frame on.
		WithEditor(4, "pos_x 0 1 0", "pos_y 0 2 0", "pos_z 0 3 0", "rot_x 0 4 0", "rot_y 0 5 0", "rot_z 0 6 0",
			"FOV 0 60 0", "fft_pwr 0 2 0", "fft_freq 0 12.7 0");

		var values = world.EffectMaterial.values;
		Assert.Equal((new Vector4(1, 2, 3, 0), new Vector4(4, 5, 6, 0)), (values["cam_pos"], values["cam_rot"]));
		Assert.Equal((60f, 2f), (values["FOV"], values["FFT_pwr"]));
		// The fft_freq of 12.7 is expected to read bin 12 of the spectrum.
		Assert.Equal(RocketSync._samples[12], values["FFT_val"]);
		Assert.Same(world.EffectMaterial, world.RT.drawnWith);
		Assert.Equal(RocketSync._samples[12], toScreen.EffectMaterial.values["FFT_val"]);
		Assert.Same(toScreen.EffectMaterial, toScreen.dummy.drawnWith);
		// The last thing drawn to the screen must be a plain copy of toScreen.dummy, with no
		// material.
		Assert.Equal((toScreen.dummy, null), (Frame.screen.drawnFrom, Frame.screen.drawnWith));
	}
}
