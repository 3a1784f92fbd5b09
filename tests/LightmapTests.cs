/*
 * Checks that RemoveLightMapsOnOpenGLES2 leaves a renderer's lightmap index alone on the first
 * frame. On the second frame it sets the index to -1 only for the OpenGL ES 2.0 version string,
 * and keeps 3 for the others.
 */
using System;
using ParkingGame.Gameplay;
using UnityEngine;
using Xunit;

public class LightmapTests : GameTest
{
	[Theory]
	[InlineData("OpenGL ES 2.0", -1)]
	[InlineData("OpenGL ES 3.0", 3)]
	[InlineData("Direct3D 12.0 [level 12.1]", 3)]
	public void LevelLoadedClearsTheLightmapsOnlyOnOpenGLES2(string version, int lightmapIndex)
	{
		Environment.SetEnvironmentVariable("UNITY_GRAPHICS_DEVICE_VERSION", version);
		GameObject level = new GameObject("level");
		level.AddComponent<GameManager>();
		level.AddComponent<RemoveLightMapsOnOpenGLES2>();
		Renderer renderer = new GameObject("ground").AddComponent<Renderer>();
		renderer.lightmapIndex = 3;
		Frames(1);
		Assert.Equal(3, renderer.lightmapIndex);
		Frames(1);
		Assert.Equal(lightmapIndex, renderer.lightmapIndex);
	}
}
