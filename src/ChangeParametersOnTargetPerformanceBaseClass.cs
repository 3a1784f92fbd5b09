using System.Collections.Generic;
using UnityEngine;
using Performance;

/// <summary>
/// Applies the parameters of the current performance class and of this device, and again on each class
/// change.
/// </summary>
public abstract class ChangeParametersOnTargetPerformanceBaseClass : MonoBehaviour
{
	protected PerformanceFunctionality functionality;
	protected DisabledFunctionalityParams localParameters;

	protected virtual void Awake()
	{
		InitFunctionalityParams(functionality);
		ApplyParameters();
		DevicePerformance.Instance.PerformanceClassChanged += this.ApplyParameters;
	}

	protected void ApplyParameters()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		if (localParameters.classParams != null)
		{
			foreach (DisabledClassParam classParam in localParameters.classParams)
			{
				if (classParam.performanceClass == DevicePerformance.Instance.PerformanceClass)
				{
					foreach (KeyValuePair<string, string> p in classParam.parameters)
						parameters[p.Key] = p.Value;
				}
			}
		}
		if (localParameters.deviceParams != null)
		{
			foreach (DisabledDeviceParam deviceParam in localParameters.deviceParams)
			{
				if (deviceParam.deviceIdentifier == DevicePerformance.Instance.DeviceIdentifier)
				{
					foreach (KeyValuePair<string, string> p in deviceParam.parameters)
						parameters[p.Key] = p.Value;
				}
			}
		}
		SetParameters(parameters);
	}

	protected abstract bool SetParameters(Dictionary<string, string> parameters);

	protected abstract void InitFunctionalityParams(PerformanceFunctionality functionality);
}
