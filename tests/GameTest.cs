/*
 * Resets shared game state so that tests in the same process do not affect each other, which is
 * also why parallel test runs are turned off. The constructor destroys every game object, clears
 * the static fields of the listed singleton types, the device environment variables and
 * PlayerPrefs, then loads the "test" scene. Remote writes parameter lines to a file and points
 * REMOTE_PARAMETERS at it. Frames advances the engine.
 */
using System;
using System.IO;
using System.Reflection;
using AndroidTools;
using ParkingGame.Gameplay;
using Performance;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts with no game objects, new singletons, no PlayerPrefs and the stand-in device's standard settings.
/// </summary>
public abstract class GameTest
{
	protected GameTest()
	{
		foreach (GameObject gameObject in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
			UnityEngine.Object.Destroy(gameObject);
		// Setting each static field, public or not, to null means no cached instance or value
		// carries over from an earlier test.
		foreach (Type type in new[] { typeof(AndroidQualityChangeManager), typeof(DevicePerformance), typeof(PluginManager), typeof(ApplicationInitialization), typeof(UnitySceneManager), typeof(GameManager), typeof(GameStateRecorder) })
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				field.SetValue(null, null);
		}
		foreach (string name in new[] { "UNITY_GRAPHICS_DEVICE_VERSION", "UNITY_SYSTEM_MEMORY_SIZE", "UNITY_DEVICE_MODEL", "REMOTE_PARAMETERS" })
			Environment.SetEnvironmentVariable(name, null);
		PlayerPrefs.DeleteAll();
		UnityEngine.SceneManagement.SceneManager.LoadScene("test");
	}

	protected static void Remote(string lines)
	{
		string path = Path.Combine(Path.GetTempPath(), "remote-parameters-test.txt");
		File.WriteAllText(path, lines);
		Environment.SetEnvironmentVariable("REMOTE_PARAMETERS", path);
	}

	/// <summary>
	/// Every frame is 0.125 s, so 8 frames make one second of game time.
	/// </summary>
	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.RunFrame(0.125f);
	}
}
