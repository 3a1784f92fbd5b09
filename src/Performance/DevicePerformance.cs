using System;
using UnityEngine;
using AndroidTools;

namespace Performance
{
	/// <summary>
	/// Lazily created singleton holding the device's performance class.
	/// </summary>
	public class DevicePerformance
	{
		private static DevicePerformance instance;

		public static DevicePerformance Instance
		{
			get
			{
				if (instance == null)
					instance = new DevicePerformance();
				return instance;
			}
		}

		public bool IsInitialized { get; private set; }
		public DevicePerformanceClass PerformanceClass { get; private set; }

		public string DeviceIdentifier
		{
			get
			{
				return SystemInfo.deviceModel;
			}
		}

		public event Action PerformanceInitialized;
		public event Action PerformanceClassChanged;

		/// <summary>
		/// The class comes from the device's memory against the quality manager's two RAM values.
		/// </summary>
		public void Init()
		{
			int memory = SystemInfo.systemMemorySize;
			if (memory <= AndroidQualityChangeManager.Instance.RAM_MemoryToSlowPerformance)
			{
				PerformanceClass = DevicePerformanceClass.Slow;
			}
			else if (memory <= AndroidQualityChangeManager.Instance.RAM_MemoryToMediumPerformance)
			{
				PerformanceClass = DevicePerformanceClass.Medium;
			}
			else
			{
				PerformanceClass = DevicePerformanceClass.Fast;
			}
			IsInitialized = true;
			if (PerformanceInitialized != null)
				PerformanceInitialized();
		}

		public void SetPerformanceClass(DevicePerformanceClass performanceClass)
		{
			PerformanceClass = performanceClass;
			if (PerformanceClassChanged != null)
				PerformanceClassChanged();
		}

		public bool ClassSlowerEqual(DevicePerformanceClass performanceClass)
		{
			return PerformanceClass <= performanceClass;
		}
	}
}
