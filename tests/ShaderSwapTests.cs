/*
 * Checks ChangeShadersOnTargetPerformance, which replaces Standard-shader materials of a given
 * mode with a shader picked by device performance class or iOS device type. Entry builds one rule
 * holding either a class pair or a device pair. Start creates the start-up object and one scene
 * material. Swaps happen when the menu loads, or for other scenes after the level has run a frame.
 * Later class changes swap again, and the render queue is reset from the Standard mode.
 */
using System;
using ParkingGame.Gameplay;
using Performance;
using UnityEngine;
using Xunit;
using Mode = ChangeShadersOnTargetPerformance.StandardShaderMode;

public class ShaderSwapTests : GameTest
{
	private static ChangeShadersOnTargetPerformance.ShaderQualityCahnge Entry(Mode mode, string shader, object target)
	{
		ChangeShadersOnTargetPerformance.ShaderQualityCahnge entry = new ChangeShadersOnTargetPerformance.ShaderQualityCahnge();
		entry.baseShader = Shader.Find("Standard");
		entry.mode = mode;
		entry.shaderQualityPair = new ChangeShadersOnTargetPerformance.ShaderQualityPair[0];
		entry.shaderDeviceTypePair = new ChangeShadersOnTargetPerformance.ShaderDeviceTypePair[0];
		// The target's type picks the pair kind: a DevicePerformanceClass gives a class pair, and
		// anything else is cast to iOSDeviceType.
		if (target is DevicePerformanceClass)
			entry.shaderQualityPair = new[] { new ChangeShadersOnTargetPerformance.ShaderQualityPair { devicePerformance = (DevicePerformanceClass)target, changeToShader = Shader.Find(shader) } };
		else
			entry.shaderDeviceTypePair = new[] { new ChangeShadersOnTargetPerformance.ShaderDeviceTypePair { deviceType = (iOSDeviceType)target, changeToShader = Shader.Find(shader) } };
		return entry;
	}

	/// <summary>
	/// The first scene on the standard device (class VeryFast), then a scene renderer with one material.
	/// </summary>
	private static Material Start(Mode mode, params ChangeShadersOnTargetPerformance.ShaderQualityCahnge[] entries)
	{
		GameObject start = new GameObject("start");
		// The object stays inactive while both components are added, so the entries are assigned
		// before their activation callbacks run.
		start.SetActive(false);
		start.AddComponent<ApplicationInitialization>();
		start.AddComponent<ChangeShadersOnTargetPerformance>().shaderQualityChange = entries;
		start.SetActive(true);
		Material material = new Material(Shader.Find("Standard"));
		material.SetFloat("_Mode", (float)mode);
		// 2999 differs from every queue the Standard modes give, so a test can tell whether a swap
		// reset it.
		material.renderQueue = 2999;
		new GameObject("scene").AddComponent<Renderer>().sharedMaterials = new[] { material };
		return material;
	}

	[Fact]
	public void MenuMaterialsGetTheClassShaderAndTheFirstShaderKeysLaterSwaps()
	{
		Material material = Start(Mode.Fade, Entry(Mode.Fade, "Fast", DevicePerformanceClass.VeryFast), Entry(Mode.Fade, "Medium", DevicePerformanceClass.Medium));
		UnitySceneManager.LoadScene("menu");
		// The VeryFast entry matches the standard device, and the queue comes back as 3000 from
		// Fade mode.
		Assert.Equal("Fast", material.shader.name);
		Assert.Equal(3000, material.renderQueue);
		DevicePerformance.Instance.SetPerformanceClass(DevicePerformanceClass.Medium);
		Assert.Equal("Medium", material.shader.name);
	}

	[Fact]
	public void ClassEntryWinsOverTheDeviceEntry()
	{
		// The class entry wins while its class matches. After the class moves to Slow, which no
		// class entry names, the iPhone4 device entry applies.
		Environment.SetEnvironmentVariable("UNITY_DEVICE_MODEL", "iPhone4");
		Material material = Start(Mode.Opaque, Entry(Mode.Opaque, "Device", iOSDeviceType.iPhone4), Entry(Mode.Opaque, "Fast", DevicePerformanceClass.VeryFast));
		UnitySceneManager.LoadScene("menu");
		Assert.Equal("Fast", material.shader.name);
		DevicePerformance.Instance.SetPerformanceClass(DevicePerformanceClass.Slow);
		Assert.Equal("Device", material.shader.name);
	}

	[Fact]
	public void RenderQueueComesBackFromTheStandardMode()
	{
		Material material = new Material(Shader.Find("Standard"));
		// Opaque sets -1, so the shader's own queue is used; Cutout sets 2450, and Fade and
		// Transparent set 3000.
		foreach (var (mode, queue) in new[] { (Mode.Opaque, -1), (Mode.Cutout, 2450), (Mode.Fade, 3000), (Mode.Transparent, 3000) })
		{
			material.SetFloat("_Mode", (float)mode);
			ParkingGame.Util.setBackStandardShaderRenderQueue(material);
			Assert.Equal(queue, material.renderQueue);
		}
	}

	[Fact]
	public void OtherScenesWaitForLevelLoaded()
	{
		Material material = Start(Mode.Opaque, Entry(Mode.Opaque, "Fast", DevicePerformanceClass.VeryFast));
		new GameObject("level").AddComponent<GameManager>();
		UnitySceneManager.LoadScene("level");
		// On the first frame after the level loads the material is still Standard, and the swap
		// comes on the second frame.
		Frames(1);
		Assert.Equal("Standard", material.shader.name);
		Frames(1);
		Assert.Equal("Fast", material.shader.name);
	}

	[Fact]
	public void DestroyedSwapperNoLongerSwaps()
	{
		Material menuMaterial = Start(Mode.Fade, Entry(Mode.Fade, "Fast", DevicePerformanceClass.VeryFast), Entry(Mode.Fade, "Medium", DevicePerformanceClass.Medium));
		UnitySceneManager.LoadScene("menu");
		// Once the swapper's object is gone, a later menu load swaps nothing and class changes no
		// longer touch earlier materials.
		UnityEngine.Object.Destroy(((ChangeShadersOnTargetPerformance)UnityEngine.Object.FindObjectsOfType(typeof(ChangeShadersOnTargetPerformance))[0]).gameObject);
		Material material = new Material(Shader.Find("Standard"));
		material.SetFloat("_Mode", (float)Mode.Fade);
		new GameObject("next scene").AddComponent<Renderer>().sharedMaterials = new[] { material };
		UnitySceneManager.LoadScene("menu");
		Assert.Equal("Standard", material.shader.name);
		DevicePerformance.Instance.SetPerformanceClass(DevicePerformanceClass.Medium);
		Assert.Equal("Fast", menuMaterial.shader.name);
	}

	[Fact]
	public void NothingIsSwappedWhenNoEntryMatches()
	{
		// The Slow entry's class does not match, and the VeryFast entry is for Opaque, not Fade,
		// so shader and queue stay unchanged.
		Material material = Start(Mode.Fade, Entry(Mode.Fade, "Slow", DevicePerformanceClass.Slow), Entry(Mode.Opaque, "Fast", DevicePerformanceClass.VeryFast));
		UnitySceneManager.LoadScene("menu");
		Assert.Equal("Standard", material.shader.name);
		Assert.Equal(2999, material.renderQueue);
	}
}
