// Stand-in for the game's native plug-ins and its remote-parameter server: the remote parameters are the
// NAME=value lines of the file named by REMOTE_PARAMETERS (remote-parameters.txt in the working directory
// when unset; none when the file is missing).
using System;
using System.Collections.Generic;
using System.IO;

public class PluginManager
{
	private static Dictionary<string, string> remoteParameters = new Dictionary<string, string>();

	public static bool IsPluginManagerReady { get; private set; }

	public static event Action PluginManagerIsReadyEvent;

	public static void Init()
	{
		remoteParameters = new Dictionary<string, string>();
		string path = Environment.GetEnvironmentVariable("REMOTE_PARAMETERS");
		if (string.IsNullOrEmpty(path))
		{
			path = "remote-parameters.txt";
		}
		if (File.Exists(path))
		{
			foreach (string line in File.ReadAllLines(path))
			{
				string[] pair = line.Split('=', 2);
				if (pair.Length == 2)
				{
					remoteParameters[pair[0].Trim()] = pair[1].Trim();
				}
			}
		}
		IsPluginManagerReady = true;
		if (PluginManagerIsReadyEvent != null)
		{
			PluginManagerIsReadyEvent();
		}
	}

	public static string GetRemoteParameter(string name)
	{
		string value;
		return remoteParameters.TryGetValue(name, out value) ? value : string.Empty;
	}
}
