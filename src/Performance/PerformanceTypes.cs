/*
 * Declares the device speed, iOS model and functionality enums, plus plain data classes that pair
 * one functionality with string parameters keyed by performance class or by device identifier.
 */
using System.Collections.Generic;

namespace Performance
{
	/// <summary>
	/// Slowest first: the quality manager stores 0 to 4 and casts them to this enum.
	/// </summary>
	public enum DevicePerformanceClass
	{
		VerySlow,
		Slow,
		Medium,
		Fast,
		VeryFast
	}

	public enum iOSDeviceType
	{
		iPhone4,
		iPhone4S,
		iPad2
	}

	public enum PerformanceFunctionality
	{
		/// <summary>
		/// NONE is the enum's zero, so it is what an unset functionalityType field holds.
		/// </summary>
		NONE,
		QUALITY_SETTINGS
	}

	public class DisabledFunctionalityParams
	{
		public PerformanceFunctionality functionalityType;
		public DisabledClassParam[] classParams;
		public DisabledDeviceParam[] deviceParams;
	}

	public class DisabledClassParam
	{
		public DevicePerformanceClass performanceClass;
		public Dictionary<string, string> parameters;
	}

	public class DisabledDeviceParam
	{
		public string deviceIdentifier;
		public Dictionary<string, string> parameters;
	}
}
