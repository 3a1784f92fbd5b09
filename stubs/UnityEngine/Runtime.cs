// Stand-in for the Unity engine's services: time, scenes, the device (read from the environment), the log,
// saved preferences, rendering data, audio and colliders, and the yield instructions. Not a rebuild.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static float clock;

		public static float deltaTime { get; internal set; }

		public static float timeSinceLevelLoad { get; internal set; }
	}

	public class WaitForEndOfFrame
	{
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// The stand-in device: UNITY_GRAPHICS_DEVICE_VERSION, UNITY_SYSTEM_MEMORY_SIZE (MB) and UNITY_DEVICE_MODEL.
	/// </summary>
	public static class SystemInfo
	{
		public static string graphicsDeviceVersion
		{
			get { return Setting("UNITY_GRAPHICS_DEVICE_VERSION", "OpenGL ES 3.0"); }
		}

		public static int systemMemorySize
		{
			get { return int.Parse(Setting("UNITY_SYSTEM_MEMORY_SIZE", "2048")); }
		}

		public static string deviceModel
		{
			get { return Setting("UNITY_DEVICE_MODEL", "Android"); }
		}

		private static string Setting(string name, string standard)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? standard : value;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	/// <summary>
	/// Kept in playerprefs.txt in the working directory: read at first use, written on each change.
	/// </summary>
	public static class PlayerPrefs
	{
		private const string FileName = "playerprefs.txt";
		private static Dictionary<string, int> values;

		private static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, int>();
					if (File.Exists(FileName))
					{
						foreach (string[] pair in File.ReadAllLines(FileName).Select(l => l.Split('=')))
						{
							values[pair[0]] = int.Parse(pair[1]);
						}
					}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			File.WriteAllLines(FileName, values.Select(p => p.Key + "=" + p.Value));
		}

		public static void DeleteAll()
		{
			Values.Clear();
			File.Delete(FileName);
		}
	}

	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader shader;
			if (!shaders.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		private Shader currentShader;
		public int renderQueue = -1;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		/// <summary>
		/// Assigning a shader resets the render queue to the shader's own (-1).
		/// </summary>
		public Shader shader
		{
			get { return this.currentShader; }
			set
			{
				this.currentShader = value;
				this.renderQueue = -1;
			}
		}

		public float GetFloat(string name)
		{
			float value;
			this.floats.TryGetValue(name, out value);
			return value;
		}

		public void SetFloat(string name, float value)
		{
			this.floats[name] = value;
		}
	}

	public class Renderer : Component
	{
		public int lightmapIndex = -1;
		public Material[] sharedMaterials = new Material[0];
	}

	public class AudioSource : Component
	{
		public float maxDistance = 500;
		public float minDistance = 1;
		public float spatialBlend;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			this.isPlaying = true;
		}

		public void Stop()
		{
			this.isPlaying = false;
		}
	}

	public class Collider : Component
	{
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// The scene's objects are the host's to build; the level time starts again.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			Time.timeSinceLevelLoad = 0;
		}
	}
}
