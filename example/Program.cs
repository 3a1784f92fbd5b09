// The start: does the engine's part. It builds what the first, menu and level scenes would hold, loads
// the scenes, runs frames, sends the gate the trigger messages as the physics would, and prints what each
// job did.
using System;
using System.Linq;
using UnityEngine;
using AndroidTools;
using Performance;
using ParkingGame.Gameplay;
using ParkingGame.Cameras;
using Mode = ChangeShadersOnTargetPerformance.StandardShaderMode;

public static class Program
{
	private const float FrameLength = 0.125f;
	private static int frame;

	public static void Main()
	{
		// The first scene: the game's start and the shader swap.
		GameObject start = new GameObject("start");
		start.SetActive(false);
		start.AddComponent<ApplicationInitialization>();
		ChangeShadersOnTargetPerformance shaders = start.AddComponent<ChangeShadersOnTargetPerformance>();
		shaders.shaderQualityChange = new[]
		{
			Change(Mode.Opaque, "Standard (Specular setup)", "Mobile/Diffuse", "Mobile/Unlit"),
			Change(Mode.Fade, "Standard (Specular setup)", "Mobile/Particles/Alpha Blended", "Mobile/Unlit Transparent")
		};
		start.SetActive(true);
		AndroidQualityChangeManager quality = AndroidQualityChangeManager.Instance;
		Console.WriteLine("remote values: MIN_FPS_TO_CHANGE_QUALITY={0} RAM_MEMORY_TO_SLOW_PERFORMANCE={1} RAM_MEMORY_TO_MEDIUM_PERFORMANCE={2}",
			quality.minFPSToChangeQuality, quality.RAM_MemoryToSlowPerformance, quality.RAM_MemoryToMediumPerformance);
		PrintQuality();

		GameObject menu = new GameObject("menu");
		menu.AddComponent<Renderer>().sharedMaterials = new[] { NewMaterial("menu", Mode.Opaque, -1) };
		UnitySceneManager.LoadScene("menu");
		PrintMaterials("menu loaded", menu);
		UnityEngine.Object.Destroy(menu);

		// The level scene, built inactive, its inspector fields set, then activated.
		GameObject level = new GameObject("level");
		level.SetActive(false);
		GameStateRecorder recorder = level.AddComponent<GameStateRecorder>();
		GameManager gameManager = level.AddComponent<GameManager>();
		level.AddComponent<RemoveLightMapsOnOpenGLES2>();
		Renderer ground = NewRenderer("ground", NewMaterial("asphalt", Mode.Opaque, -1), 0);
		Renderer glass = NewRenderer("glass", NewMaterial("glass", Mode.Fade, 3000), 1);
		GameObject gate = new GameObject("gate");
		gate.SetActive(false);
		EntryStripAnimator strip = gate.AddComponent<EntryStripAnimator>();
		strip.strip = new GameObject("strip").transform;
		strip.sound = gate.AddComponent<AudioSource>();
		GameObject car = new GameObject("car");
		car.SetActive(false);
		car.layer = 15;
		car.transform.localPosition = new Vector3(0, 0, -10);
		gameManager.vehicle = car.AddComponent<Vehicle>();
		MovingObjectStateRecorder carRecorder = car.AddComponent<MovingObjectStateRecorder>();
		carRecorder.recordInterval = 0.25f;
		Collider carCollider = car.AddComponent<Collider>();
		GameObject ball = new GameObject("ball");
		Collider ballCollider = ball.AddComponent<Collider>();
		GameObject camera = new GameObject("camera");
		camera.AddComponent<CameraNumeric>();
		level.SetActive(true);
		gate.SetActive(true);
		car.SetActive(true);
		UnitySceneManager.LoadScene("level");
		Frames(2);
		PrintMaterials("level loaded", ground.gameObject, glass.gameObject);
		Console.WriteLine("lightmap indices: ground {0}, glass {1}", ground.lightmapIndex, glass.lightmapIndex);

		// The car drives to the gate, stops inside it, waits and drives on; the gate's trigger spans z -2 to 2.
		gate.SendMessage("OnTriggerEnter", ballCollider);
		Console.WriteLine("ball (layer {0}) entered the gate: strip {1:F1}", ball.layer, strip.strip.localEulerAngles.x);
		gate.SendMessage("OnTriggerExit", ballCollider);
		bool inside = false;
		float speed = 4;
		float stoppedAt = -1;
		while (car.transform.localPosition.z < 10 || frame % 4 != 0 || strip.strip.localEulerAngles.x > 1 || strip.sound.isPlaying)
		{
			Vector3 position = car.transform.localPosition;
			if (stoppedAt < 0 && position.z >= 0)
			{
				stoppedAt = Time.timeSinceLevelLoad;
				speed = 0;
			}
			else if (stoppedAt >= 0 && Time.timeSinceLevelLoad - stoppedAt >= 3.5f && position.z < 10)
			{
				speed = 4;
			}
			position.z = Math.Min(10, position.z + speed * FrameLength);
			car.transform.localPosition = position;
			bool nowInside = Math.Abs(position.z) <= 2;
			gate.SendMessage(nowInside ? (inside ? "OnTriggerStay" : "OnTriggerEnter") : "OnTriggerExit", carCollider);
			inside = nowInside;
			Frames(1);
			if (frame % 4 == 0)
			{
				Console.WriteLine("t={0,5:F2} car z={1,6:F2} speed={2:F2} strip={3,5:F1} sound={4}", Time.timeSinceLevelLoad, position.z,
					gameManager.Vehicle.Velocity, strip.strip.localEulerAngles.x, strip.sound.isPlaying ? "playing" : "off");
			}
		}

		Console.WriteLine("recorded car positions (time: z):");
		Console.WriteLine(string.Join(" ", carRecorder.Records.Where(r => r.FrameTime >= 0).OrderBy(r => r.FrameTime)
			.Where((r, i) => i % 2 == 0).Select(r => string.Format("{0:F2}:{1:F2}", r.FrameTime, r.bodyPositionZ))));
		recorder.StartReplay();
		float replayTime = Math.Max(0, Time.timeSinceLevelLoad - recorder.bufferLengthSeconds);
		Console.WriteLine("replay from t={0:F2} (records every {1} s)", replayTime, carRecorder.recordInterval);
		while (recorder.State == GameStateRecorder.RecorderState.Replaying)
		{
			Frames(1);
			replayTime += FrameLength;
			if (frame % 3 == 0 && recorder.State == GameStateRecorder.RecorderState.Replaying)
			{
				Console.WriteLine("replay t={0,5:F2} car z={1,6:F2}", replayTime, car.transform.localPosition.z);
			}
		}
		Frames(2);
		Console.WriteLine("state {0}; newest record at t={1:F2} (now {2:F2})", recorder.State, carRecorder.Records.Max(r => r.FrameTime), Time.timeSinceLevelLoad);

		CameraTypes cameraTypes = new CameraTypes(RelativeCameraPosition.Back, ParkingGame.Cameras.CameraType.Outside);
		Console.WriteLine("camera: {0} {1}", cameraTypes.Position, cameraTypes.Type);

		// A settings menu sets another class.
		DevicePerformance.Instance.SetPerformanceClass(DevicePerformance.Instance.PerformanceClass == DevicePerformanceClass.VeryFast ? DevicePerformanceClass.Medium : DevicePerformanceClass.VeryFast);
		PrintQuality();
		PrintMaterials("after the class change", ground.gameObject, glass.gameObject);
	}

	private static ChangeShadersOnTargetPerformance.ShaderQualityCahnge Change(Mode mode, string veryFast, string medium, string iPhone4)
	{
		ChangeShadersOnTargetPerformance.ShaderQualityCahnge change = new ChangeShadersOnTargetPerformance.ShaderQualityCahnge();
		change.baseShader = Shader.Find("Standard");
		change.mode = mode;
		change.shaderQualityPair = new[]
		{
			new ChangeShadersOnTargetPerformance.ShaderQualityPair { devicePerformance = DevicePerformanceClass.VeryFast, changeToShader = Shader.Find(veryFast) },
			new ChangeShadersOnTargetPerformance.ShaderQualityPair { devicePerformance = DevicePerformanceClass.Medium, changeToShader = Shader.Find(medium) }
		};
		change.shaderDeviceTypePair = new[]
		{
			new ChangeShadersOnTargetPerformance.ShaderDeviceTypePair { deviceType = iOSDeviceType.iPhone4, changeToShader = Shader.Find(iPhone4) }
		};
		return change;
	}

	private static Material NewMaterial(string name, Mode mode, int renderQueue)
	{
		Material material = new Material(Shader.Find("Standard"));
		material.name = name;
		material.SetFloat("_Mode", (float)mode);
		material.renderQueue = renderQueue;
		return material;
	}

	private static Renderer NewRenderer(string name, Material material, int lightmapIndex)
	{
		Renderer renderer = new GameObject(name).AddComponent<Renderer>();
		renderer.sharedMaterials = new[] { material };
		renderer.lightmapIndex = lightmapIndex;
		return renderer;
	}

	private static void Frames(int count)
	{
		for (int i = 0; i < count; i++, frame++)
		{
			Engine.RunFrame(FrameLength);
		}
	}

	private static void PrintQuality()
	{
		Console.WriteLine("device class {0}, saved quality {1}", DevicePerformance.Instance.PerformanceClass, PlayerPrefs.GetInt("QualitySelected", -1));
	}

	private static void PrintMaterials(string when, params GameObject[] objects)
	{
		foreach (Material material in objects.SelectMany(o => o.GetComponent<Renderer>().sharedMaterials))
		{
			Console.WriteLine("{0}: material {1} shader \"{2}\" render queue {3}", when, material.name, material.shader.name, material.renderQueue);
		}
	}
}
