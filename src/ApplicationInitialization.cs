using System;
using UnityEngine;
using AndroidTools;
using Performance;

/// <summary>
/// The game's start, in its first scene: sets the quality manager, the plug-ins and the device class going.
/// </summary>
public class ApplicationInitialization : MonoBehaviour
{
	public static bool IsInitialized { get; private set; }

	public static event Action InitializedEvent;

	private void Awake()
	{
		AndroidQualityChangeManager.Instance.IsInitializedEvent += this.QualityManagerInitialized;
		AndroidQualityChangeManager.Instance.Init();
		PluginManager.Init();
		DevicePerformance.Instance.Init();
	}

	private void QualityManagerInitialized()
	{
		IsInitialized = true;
		if (InitializedEvent != null)
			InitializedEvent();
	}
}
