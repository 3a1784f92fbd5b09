using System;
using UnityEngine.SceneManagement;

public static class UnitySceneManager
{
	public static event Action<string> LoadSceneFinished;

	public static void LoadScene(string sceneName)
	{
		SceneManager.LoadScene(sceneName);
		if (LoadSceneFinished != null)
			LoadSceneFinished(sceneName);
	}
}
