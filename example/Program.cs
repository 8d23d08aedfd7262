// The start: does the engine's part. It builds a scene in code from the scripts, then steps 30
// frames a second until Application.Quit or the seconds given (60 by default) run out.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

float seconds = args.Length > 0 ? float.Parse(args[0]) : 60;
SceneManager.LoadScene("scenery0");
T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

// The music, a 440 Hz tone, with the sync, its filters and the "state" label.
var audio = new GameObject("music") { tag = "music" }.AddComponent<AudioSource>();
audio.samples = Enumerable.Range(0, (int)(seconds * 44100)).Select(i => 0.5f * MathF.Sin(2 * MathF.PI * 440 * i / 44100)).ToArray();
var sync = audio.gameObject.AddComponent<RocketSync>();
(sync.lowpassfilter, sync.highpassfilter) = (audio.gameObject.AddComponent<AudioLowPassFilter>(), audio.gameObject.AddComponent<AudioHighPassFilter>());
var state = Add<Text>("state");

// The camera and its effects, kept as the loaded scenes are empty.
var camera = new GameObject("Main Camera") { tag = "MainCamera" };
camera.AddComponent<Camera>().transform.position = new Vector3(0, 10, -10);
GameObject.DontDestroyOnLoad(camera);
var (rt, channel) = (new RenderTexture(Screen.width, Screen.height, 24), new RenderTexture(256, 256, 0));
var world = camera.AddComponent<FragmentWorld>();
(world.EffectMaterial, world.RT, world.A, world.B, world.C, world.D) = (new Material(Shader.Find("FragmentWorld")), rt, channel, channel, channel, channel);
var toScreen = camera.AddComponent<ToScreen>();
(toScreen.EffectMaterial, toScreen.A, toScreen.dummy, toScreen.viritys) = (new Material(Shader.Find("ToScreen")), rt, new RenderTexture(Screen.width, Screen.height, 24), channel);
camera.AddComponent<screenset>().A = rt;

// Objects for the scripts that act without input.
var cameraSwitch = Add<CameraSwitch>("switch");
(cameraSwitch.objects, cameraSwitch.text) = (new[] { camera }, state);
Add<FFTJump>("jumper");
Add<Genwords>("words").instruction = Add<TextMesh>("letter");
var menu = Add<SceneAndURLLoader>("menu").gameObject;
Add<PauseMenu>("pause").transform.parent = menu.transform;
Add<MenuSceneLoader>("menu loader").menuUI = menu;
Add<SphereJob>("sphere");
Add<Renderer>("logo part").transform.parent = Add<logomax>("logo").transform;
var target = Add<goaround>("target");
(target.r, target.d) = (1, 20);
Add<hardcore>("chaser").tr = target.transform;
Add<moveback>("back");
Add<movetext>("text");
Add<Renderer>("screen").gameObject.AddComponent<SystemResolution>();

for (float next = 1; !Application.quitCalled && Time.time < seconds; Thread.Sleep(33))
{
	Frame.Step(1 / 30f);
	if (Time.time < next)
		continue;
	next++;
	Console.WriteLine($"time {Time.time:F1} row {RocketSync.row:F1} scene {SceneManager.GetActiveScene().name} cam_pos {world.EffectMaterial.values["cam_pos"]} FFT_val {world.EffectMaterial.values["FFT_val"]:F3}");
}
