/*
 * Removes baked lightmaps from renderers on devices whose graphics version reports OpenGL ES 2.0,
 * checking again after each level load that GameManager signals; without a GameManager at Start
 * nothing is hooked.
 */
using System;
using UnityEngine;
using ParkingGame.Gameplay;

public class RemoveLightMapsOnOpenGLES2 : MonoBehaviour
{
	void Start()
	{
		Debug.Log("------------------------- RemoveLightMapsOnOpenGLES2 -> graphicsDeviceVersion: " + SystemInfo.graphicsDeviceVersion+"|");
		if(GameManager.Instance != null)
		{
			GameManager.Instance.LevelLoaded += this.GameManager_Instance_LevelLoaded;
		}
	}
	
	private void GameManager_Instance_LevelLoaded ()
	{
		RemoveLightMapsOnOGL2();
	}

	/// <summary>
	/// Clears baked lightmaps from every renderer when the graphics version string holds "OpenGL ES 2.0".
	/// </summary>
	private void RemoveLightMapsOnOGL2()
	{
		if(SystemInfo.graphicsDeviceVersion.IndexOf("OpenGL ES 2.0") != -1)
		{
			Debug.Log("------------------------- DEACTIVATE");
			// FindObjectsOfType returns only active objects, so renderers on inactive objects keep
			// their lightmap.
			Renderer[] renderers = (Renderer[])FindObjectsOfType(typeof(Renderer));
			foreach(Renderer render in renderers)
			{
				render.lightmapIndex = -1;
			}
		}
	}
	
	void OnDestroy()
	{
		if(GameManager.Instance != null)
		{
			GameManager.Instance.LevelLoaded -= this.GameManager_Instance_LevelLoaded;
		}
	}
}
