/*
 * Decides and remembers the device's performance class on Android, and holds quality thresholds
 * that remote parameters can override. Init writes built-in defaults, then waits on two
 * independent sources: DevicePerformance becoming initialized and PluginManager becoming ready.
 * When each source arrives, it sets its own flag and calls PartInitialized. Only when both flags
 * are set is the stored class pushed to DevicePerformance, a listener attached that writes later
 * class changes to PlayerPrefs, and IsInitializedEvent raised. PlayerPrefs also holds the
 * first-run FPS check state and the low-quality button state.
 */
using UnityEngine;

namespace AndroidTools
{
    public class AndroidQualityChangeManager
    {
        private static AndroidQualityChangeManager instance;

        public float minFPSToMediumQuality { get; private set; }
        public float minFPSToChangeQuality { get; private set; }
        public float minFPSInMenuToSlowQuality { get; private set; }
        public float minFPSInMenuToMediumQuality { get; private set; }
        public int mediumQualityName { get; private set; }
        public int slowQualityName { get; private set; }
        public int maxPerformanceLevel { get; private set; }
		public bool doFPSMesurement { get; private set; }
		public int RAM_MemoryToSlowPerformance { get; private set; }
		public int RAM_MemoryToMediumPerformance { get; private set; }
		private bool forceFPSMeasure;
		public bool isInitialized { get; private set; }
		private bool initializationPluginManager = false;
		private bool initializationDevicePerformance = false;
		private int currentQuality;
	
		/// <summary>
		/// Created lazily on first access; later calls return the same object.
		/// </summary>
		public static AndroidQualityChangeManager Instance
		{
			get
			{
				if (instance == null)
					instance = new AndroidQualityChangeManager();
				return instance;
			}
		}

		public AndroidQualityChangeManager()
		{
		}
		
		/// <summary>
		/// Either source may already be ready, in which case its handler runs inside this call;
		/// otherwise the handler is attached to the matching event. Whichever source completes
		/// second is the one that finishes setup.
		/// </summary>
		public void Init()
		{
			isInitialized = false;
			SetupStandardValues();
			if(Performance.DevicePerformance.Instance.IsInitialized)
			{
				DevicePerformanceInitialized();
			}
			else
			{
				Performance.DevicePerformance.Instance.PerformanceInitialized += this.DevicePerformanceInitialized;
			}
			if(PluginManager.IsPluginManagerReady)
			{
				UpdateParameters();
			}
			else
			{
				PluginManager.PluginManagerIsReadyEvent += this.UpdateParameters;
			}
		}

		/// <summary>
		/// These are the values used when remote parameters are missing or unreadable; for example,
		/// an absent MIN_FPS_TO_CHANGE_QUALITY keeps 35.
		/// </summary>
		private void SetupStandardValues()
		{
			minFPSToChangeQuality = 35;
			mediumQualityName = 3;
			slowQualityName = 0; 
			doFPSMesurement = false;          
			minFPSInMenuToSlowQuality = 30;
			minFPSInMenuToMediumQuality = 45;  
			RAM_MemoryToSlowPerformance = 1400;
			RAM_MemoryToMediumPerformance = 2200;
		}

		/// <summary>
		/// Only three of the defaults can be overridden remotely. FORCE_FPS_MEASURE has no default,
		/// so any value other than a case-insensitive true, including an empty one, sets
		/// forceFPSMeasure to false.
		/// </summary>
		internal void UpdateParameters()
		{
			minFPSToChangeQuality = ReadFloatParameter("MIN_FPS_TO_CHANGE_QUALITY", minFPSToChangeQuality);
			RAM_MemoryToSlowPerformance = ReadIntParameter("RAM_MEMORY_TO_SLOW_PERFORMANCE", RAM_MemoryToSlowPerformance);
			RAM_MemoryToMediumPerformance = ReadIntParameter("RAM_MEMORY_TO_MEDIUM_PERFORMANCE", RAM_MemoryToMediumPerformance);
			ReadBoolParameter("FORCE_FPS_MEASURE", out forceFPSMeasure);
			initializationPluginManager = true;
			PartInitialized();
		}

		private void PartInitialized()
		{
			// Called by both sources; the first call leaves isInitialized false and the second
			// completes setup.
			isInitialized = initializationPluginManager && initializationDevicePerformance;
			if(isInitialized)
			{
				InitializeDone();
			}
		}

		private void InitializeDone()
		{
			// currentQuality holds the saved class as an int; when it differs from what
			// DevicePerformance reports, the saved choice is pushed. The listener is attached
			// after this push, so from then on each class change is written back to
			// QualitySelected.
			if(currentQuality != (int)Performance.DevicePerformance.Instance.PerformanceClass)
			{
				Performance.DevicePerformance.Instance.SetPerformanceClass((Performance.DevicePerformanceClass)currentQuality);
			}
			Performance.DevicePerformance.Instance.PerformanceClassChanged += this.PerformanceClassChangedHandler;
			OnInit();
		}

		public event System.Action IsInitializedEvent;
		
		/// <summary>
		/// Virtual, so a subclass can add work; it runs once setup is complete.
		/// </summary>
		public virtual void OnInit()
        {
            if(IsInitializedEvent != null)
				IsInitializedEvent();
        }

		private void DevicePerformanceInitialized()
		{
			// Detaches itself first, so the handler runs once even when it was reached through the
			// event.
			Performance.DevicePerformance.Instance.PerformanceInitialized -= this.DevicePerformanceInitialized;
			// -1 means nothing saved yet; the default is VerySlow for Slow or slower and VeryFast
			// otherwise, and is stored at once.
			currentQuality = PlayerPrefs.GetInt(QualitySelected, -1);
			if(currentQuality == -1)
			{
				if(Performance.DevicePerformance.Instance.ClassSlowerEqual(Performance.DevicePerformanceClass.Slow))
				{
					currentQuality = (int)Performance.DevicePerformanceClass.VerySlow;
				}
				else
				{
					currentQuality = (int)Performance.DevicePerformanceClass.VeryFast;
				}
				PlayerPrefs.SetInt(QualitySelected, currentQuality);
			}
			initializationDevicePerformance = true;
			PartInitialized();
		}

		/// <summary>
		/// Example: a remote value of "40" gives 40, while "abc" fails float.TryParse, which zeroes
		/// result, so startValue is restored. Parsing follows the current culture's number format.
		/// </summary>
		private float ReadFloatParameter(string parameterName, float startValue)
		{
			float result = startValue;
			// An empty or unreadable remote value keeps the start value.
			if(PluginManager.GetRemoteParameter(parameterName) != string.Empty)
			{
				if(!float.TryParse(PluginManager.GetRemoteParameter(parameterName), out result))
				{
					result = startValue;
				}
			}
			return result;
		}

		/// <summary>
		/// Same rules as ReadFloatParameter for whole numbers, so "1.5" fails int.TryParse and
		/// keeps startValue.
		/// </summary>
		private int ReadIntParameter(string parameterName, int startValue)
		{
			int result = startValue;
			if(PluginManager.GetRemoteParameter(parameterName) != string.Empty)
			{
				if(!int.TryParse(PluginManager.GetRemoteParameter(parameterName), out result))
				{
					result = startValue;
				}
			}
			return result;
		}

		private void ReadBoolParameter(string parameterName, out bool valueToChange)
		{
			// true.ToString().ToUpper() is "TRUE", so "true" and "True" give true and every other
			// string gives false.
			valueToChange = (PluginManager.GetRemoteParameter(parameterName).ToUpper() == true.ToString().ToUpper());
		}

        private string stringFirstRunFPSCheck = "FirstRunFPSCheck";

        internal bool RunFPSMesurement()
        {
            // True when any of the three holds; with no stored state GetFirstRunState reports
            // FirstRun, so a fresh install measures FPS.
            return doFPSMesurement || forceFPSMeasure || GetFirstRunState() == FirstRunState.FirstRun;
        }

        internal FirstRunState GetFirstRunState()
        {
            // Stored as an int; FirstRun is returned when the key has never been written.
            return (FirstRunState)PlayerPrefs.GetInt(stringFirstRunFPSCheck, (int)FirstRunState.FirstRun);
        }

        internal void ChangeFirstRunState(FirstRunState state)
        {
            PlayerPrefs.SetInt(stringFirstRunFPSCheck, (int)state);  
        }


        private string lowQualityButtonState = "LowQualityButtonState";

        internal void ChangeLowQualityButtonState(ButtonQualityState state)
        {
            PlayerPrefs.SetInt(lowQualityButtonState, (int)state);
        }

        internal ButtonQualityState GetLowQualityButtonState()
        {
            // With no stored value this returns -1 cast to ButtonQualityState.
            return (ButtonQualityState)PlayerPrefs.GetInt(lowQualityButtonState, -1);
        }

		private string QualitySelected = "QualitySelected";

		/// <summary>
		/// Keeps currentQuality and the saved value in step with DevicePerformance after setup.
		/// </summary>
		private void PerformanceClassChangedHandler()
		{
			currentQuality = (int)Performance.DevicePerformance.Instance.PerformanceClass;
			PlayerPrefs.SetInt(QualitySelected, currentQuality);
		}
	}
}
