/*
 * Runs start-up through an ApplicationInitialization component and checks
 * AndroidQualityChangeManager. It covers remote parameter values, fallback to standard values, the
 * quality index saved under QualitySelected, and the kept first-run and low-quality button states.
 */
using System;
using AndroidTools;
using Performance;
using UnityEngine;
using Xunit;

public class QualityStartUpTests : GameTest
{
	/// <summary>
	/// Adding the component is enough to finish initialization, so the singleton read afterwards
	/// already holds the start-up values.
	/// </summary>
	private static AndroidQualityChangeManager Start()
	{
		new GameObject("start").AddComponent<ApplicationInitialization>();
		return AndroidQualityChangeManager.Instance;
	}

	[Fact]
	public void StartUpReadsTheRemoteValuesAndSavesTheFirstQuality()
	{
		// 1450 MB is below the remote slow threshold of 1500, which the test expects to give class
		// VerySlow and saved quality 0.
		Environment.SetEnvironmentVariable("UNITY_SYSTEM_MEMORY_SIZE", "1450");
		Remote("RAM_MEMORY_TO_SLOW_PERFORMANCE=1500\nMIN_FPS_TO_CHANGE_QUALITY=40");
		bool raised = false;
		ApplicationInitialization.InitializedEvent += () => raised = true;
		AndroidQualityChangeManager quality = Start();
		Assert.Equal(40, quality.minFPSToChangeQuality);
		Assert.Equal(1500, quality.RAM_MemoryToSlowPerformance);
		Assert.Equal(0, PlayerPrefs.GetInt("QualitySelected", -1));
		Assert.Equal(DevicePerformanceClass.VerySlow, DevicePerformance.Instance.PerformanceClass);
		Assert.True(ApplicationInitialization.IsInitialized && raised);
	}

	[Fact]
	public void EmptyOrUnparsableRemoteValueKeepsTheStandardOne()
	{
		// An empty value and a non-number both keep the standard values of 35 fps and 2200. With
		// the memory size cleared, quality 4 is saved.
		Remote("MIN_FPS_TO_CHANGE_QUALITY=\nRAM_MEMORY_TO_MEDIUM_PERFORMANCE=lots");
		AndroidQualityChangeManager quality = Start();
		Assert.Equal(35, quality.minFPSToChangeQuality);
		Assert.Equal(2200, quality.RAM_MemoryToMediumPerformance);
		Assert.Equal(4, PlayerPrefs.GetInt("QualitySelected", -1));
	}

	/// <summary>
	/// tRuE is accepted regardless of letter case and yes is not. The first-run state is cleared
	/// first because a first run alone already asks for a measurement.
	/// </summary>
	[Theory]
	[InlineData("tRuE", true)]
	[InlineData("yes", false)]
	public void ForceFpsMeasureOnlyForTrue(string value, bool measure)
	{
		Remote("FORCE_FPS_MEASURE=" + value);
		AndroidQualityChangeManager quality = Start();
		quality.ChangeFirstRunState(FirstRunState.NotFirstRun);
		Assert.Equal(measure, quality.RunFPSMesurement());
	}

	[Fact]
	public void SavedQualityIsPushedBackAndClassChangesAreSaved()
	{
		// A saved 2 is pushed back as class Medium, and switching to Fast then saves 3.
		PlayerPrefs.SetInt("QualitySelected", 2);
		Start();
		Assert.Equal(DevicePerformanceClass.Medium, DevicePerformance.Instance.PerformanceClass);
		DevicePerformance.Instance.SetPerformanceClass(DevicePerformanceClass.Fast);
		Assert.Equal(3, PlayerPrefs.GetInt("QualitySelected", -1));
	}

	[Fact]
	public void FirstRunAndLowQualityButtonStatesAreKept()
	{
		// Without start-up, a fresh manager reports a first run and asks for an FPS measurement.
		AndroidQualityChangeManager quality = AndroidQualityChangeManager.Instance;
		Assert.Equal(FirstRunState.FirstRun, quality.GetFirstRunState());
		Assert.True(quality.RunFPSMesurement());
		quality.ChangeFirstRunState(FirstRunState.NotFirstRun);
		quality.ChangeLowQualityButtonState(ButtonQualityState.On);
		Assert.Equal(FirstRunState.NotFirstRun, quality.GetFirstRunState());
		Assert.Equal(ButtonQualityState.On, quality.GetLowQualityButtonState());
	}
}
