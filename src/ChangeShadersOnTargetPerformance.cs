/*
 * Swaps the shaders of scene materials to match the device's performance class or device type,
 * using pairs set up in the inspector. InitFunctionalityParams turns those pairs into one
 * parameter set per class and per device type, each carrying a single key. SetParameters, given
 * such a set, builds shadersPair from original shader key to replacement and calls changeShaders.
 * gameObjectsBaseShaderList remembers, per material, the shader key it had when first seen, so
 * later swaps are looked up by the original shader rather than the current one. On each menu or
 * level load the material list is rebuilt and the current shadersPair applied again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChangeShadersOnTargetPerformance : ChangeParametersOnTargetPerformanceBaseClass
{
	public enum StandardShaderMode
	{
		Opaque,
		Cutout,
		Fade,
		Transparent
	}
	
	[Serializable]
	public class ShaderQualityCahnge
	{
		public Shader baseShader;
		public StandardShaderMode mode;
		public ShaderQualityPair[] shaderQualityPair;
		public ShaderDeviceTypePair[] shaderDeviceTypePair;
	}
	[Serializable]
	public class ShaderQualityPair
	{
		public Performance.DevicePerformanceClass devicePerformance;
		public Shader changeToShader;
	}
    [Serializable]
    public class ShaderDeviceTypePair
	{
        public Performance.iOSDeviceType deviceType;
		public Shader changeToShader;
	}
	
	public ShaderQualityCahnge[] shaderQualityChange;
    /// <summary>
    /// Parameter keys shared by InitFunctionalityParams, which writes them, and SetParameters,
    /// which reads them.
    /// </summary>
    private readonly string qualityChagned = "qualityChanged";
    private readonly string deviceTypeChanged = "deviceTypeChanged";
	
	
	/// <summary>
	/// Maps each material to its original shader key; a material keeps its first key even after its
	/// shader is swapped.
	/// </summary>
	public Dictionary <Material, string>gameObjectsBaseShaderList = new Dictionary<Material, string> ();
	/// <summary>
	/// Maps an original shader key, built by ShaderAndModeName, to its replacement shader; rebuilt
	/// on every SetParameters call.
	/// </summary>
	protected Dictionary<string, Shader> shadersPair = new Dictionary<string, Shader>();
	
    public ChangeShadersOnTargetPerformance() : base()
    {

    }

    /// <summary>
    /// Setup is deferred until ApplicationInitialization reports ready, so the base Awake runs only
    /// from InitQuality.
    /// </summary>
    protected override void Awake()
    {
		shadersPair = new Dictionary<string, Shader>();
        if (ApplicationInitialization.IsInitialized)
        {
            InitQuality();
        }
        else
        {
            ApplicationInitialization.InitializedEvent += this.InitQuality;
        }
    }

    private void InitQuality()
    {
        ApplicationInitialization.InitializedEvent -= this.InitQuality;
		functionality = Performance.PerformanceFunctionality.NONE;
		// Without a GameManager, wait for a scene load; with one, HandleLoadSceneFinished gets an
		// empty name, which only attaches to LevelLoaded.
		if (ParkingGame.Gameplay.GameManager.Instance == null)
		{
			UnitySceneManager.LoadSceneFinished += this.HandleLoadSceneFinished;
		} 
		else
		{
			this.HandleLoadSceneFinished(string.Empty);
		}
		base.Awake();
    }

    private void HandleLoadSceneFinished (string obj)
	{
        // A scene named menu is handled at once; any other scene waits for GameManager's
        // LevelLoaded, and if there is no GameManager nothing happens.
        if (obj == "menu")
        {
            LevelLoaded();
        }
        else if (ParkingGame.Gameplay.GameManager.Instance != null)
        {
            ParkingGame.Gameplay.GameManager.Instance.LevelLoaded += this.HandleLevelLoaded;
        }
    }

    private void OnDestroy()
    {
        UnitySceneManager.LoadSceneFinished -= this.HandleLoadSceneFinished;
        // ApplyParameters is inherited; it is detached here along with the other handlers.
        Performance.DevicePerformance.Instance.PerformanceClassChanged -= this.ApplyParameters;
        if (ParkingGame.Gameplay.GameManager.Instance != null)
        {
            ParkingGame.Gameplay.GameManager.Instance.LevelLoaded -= this.HandleLevelLoaded;
        }
    }

    private void HandleLevelLoaded()
    {
        LevelLoaded();
    }

    private void LevelLoaded()
    {
        // The material list is refreshed before shaders are applied, so materials from the new
        // scene are included.
        UpdateGameObjectList();
        changeShaders();
    }

    protected override bool SetParameters(Dictionary<string, string> parameters)
    {
        // Starting from an empty map means a class with no entry for a shader leaves materials
        // with that shader as they are. qualityChanged is checked first and wins if both keys are
        // present.
        shadersPair = new Dictionary<string, Shader>();
        if(parameters.Keys.Contains(qualityChagned))
        {
            string qualityName = parameters[qualityChagned];
            for(int i=0; i<shaderQualityChange.Length; ++i)
            {
                for(int j =  0; j<shaderQualityChange[i].shaderQualityPair.Length; ++j)
                {
                    if(shaderQualityChange[i].shaderQualityPair[j].devicePerformance.ToString() == qualityName)
                    {
						// Example: qualityChanged "VerySlow" with an entry for Standard, mode
						// Opaque, maps "Standard_Opaque" to that entry's changeToShader. Each base
						// shader and mode may match only once per class or device type, since
						// Dictionary.Add throws on a repeated key.
						shadersPair.Add(ShaderAndModeName(shaderQualityChange[i].baseShader, shaderQualityChange[i].mode), shaderQualityChange[i].shaderQualityPair[j].changeToShader);
                    }
                }
            }
        }
        else if(parameters.Keys.Contains(deviceTypeChanged))
        {
            string deviceName = parameters[deviceTypeChanged];
            for(int i=0; i<shaderQualityChange.Length; ++i)
            {
                for(int j =  0; j<shaderQualityChange[i].shaderDeviceTypePair.Length; ++j)
                {
                    if(shaderQualityChange[i].shaderDeviceTypePair[j].deviceType.ToString() == deviceName)
                    {
						shadersPair.Add(ShaderAndModeName(shaderQualityChange[i].baseShader, shaderQualityChange[i].mode), shaderQualityChange[i].shaderDeviceTypePair[j].changeToShader);
                    }
                }
            }
        }

        return changeShaders();
    }

    private bool changeShaders()
    {
        // Returns true when at least one material's original key has a replacement, even if that
        // material already uses the replacement; with an empty shadersPair it returns false.
        bool available = false;
        if (shadersPair.Count > 0)
        {
            foreach (KeyValuePair<Material, string> p in gameObjectsBaseShaderList)
            {
                if (gameObjectsBaseShaderList.Keys.Contains(p.Key) && shadersPair.Keys.Contains(p.Value))
                {
                    available = true;
                    if (p.Key.shader != shadersPair[p.Value])
                    {
                        p.Key.shader = shadersPair[p.Value];

                        //after shader change, set back original shader setting (which is being resetted when updating shader form script)
                        ParkingGame.Util.setBackStandardShaderRenderQueue(p.Key);
                    }
                }
            }
        }

        return available;
    }

    protected void UpdateGameObjectList()
    {
        // Every active renderer's shared materials are gathered. A material already known keeps
        // its stored original key, while a new one gets its current shader key.
        Renderer[] renderers = FindObjectsOfType(typeof(Renderer)) as Renderer[];
        Dictionary<Material, string> gameObjectsTempShaderList = new Dictionary<Material, string>();
        if (renderers != null)
        {
            foreach (Renderer render in renderers)
            {
                foreach (Material mat in render.sharedMaterials)
                {
                    if (mat != null && !gameObjectsTempShaderList.Keys.Contains(mat))
                    {
                        if (gameObjectsBaseShaderList.Keys.Contains(mat))
                        {
                            gameObjectsTempShaderList.Add(mat, gameObjectsBaseShaderList[mat]);
                        }
                        else
                        {
                            gameObjectsTempShaderList.Add(mat, ExShaderName(mat));
                        }
                    }
                }

            }

            var leftOvers = gameObjectsBaseShaderList.Where(p => !gameObjectsTempShaderList.Any(p2 => p2.Key == p.Key));

            leftOvers.Where(p =>
            {
                Shader s = shadersPair[p.Value];
                p.Key.shader = s;
                return s;
            });

            // Materials no longer found in the scene drop out of the list.
            gameObjectsBaseShaderList = gameObjectsTempShaderList;
        }
        else
        {
            gameObjectsBaseShaderList = new Dictionary<Material, string>();
        }
    }

    protected override void InitFunctionalityParams(Performance.PerformanceFunctionality func)
    {
		// Builds one class param per distinct DevicePerformanceClass and one device param per
		// distinct iOSDeviceType across all entries, each carrying a single key whose value is the
		// enum name. Example: two entries both listing Slow give one class param with
		// qualityChanged set to "Slow".
		localParameters = new Performance.DisabledFunctionalityParams();
		localParameters.functionalityType = Performance.PerformanceFunctionality.QUALITY_SETTINGS;
		List<Performance.DisabledClassParam> classParams = new List<Performance.DisabledClassParam>();
		List<Performance.DisabledDeviceParam> deviceParams = new List<Performance.DisabledDeviceParam>();
        // With no entries, classParams and deviceParams are left unset on localParameters.
        if(shaderQualityChange.Length > 0)
        {
            for(int i=0; i<shaderQualityChange.Length; ++i)
            {
                for(int j = 0; j<shaderQualityChange[i].shaderQualityPair.Length; ++j)
                {
                    if(!classParams.Exists(l => l.performanceClass == shaderQualityChange[i].shaderQualityPair[j].devicePerformance))
                    {
						Performance.DisabledClassParam classParam = new Performance.DisabledClassParam();
						classParam.performanceClass = shaderQualityChange[i].shaderQualityPair[j].devicePerformance;
						classParam.parameters = new Dictionary<string, string>();
						classParam.parameters[qualityChagned] = shaderQualityChange[i].shaderQualityPair[j].devicePerformance.ToString();
						classParams.Add(classParam);
                    }
                }
                for(int j = 0; j<shaderQualityChange[i].shaderDeviceTypePair.Length; ++j)
                {
                    if(!deviceParams.Exists(l => l.deviceIdentifier == shaderQualityChange[i].shaderDeviceTypePair[j].deviceType.ToString()))
                    {
						Performance.DisabledDeviceParam deviceParam = new Performance.DisabledDeviceParam();
						deviceParam.deviceIdentifier = shaderQualityChange[i].shaderDeviceTypePair[j].deviceType.ToString();
						deviceParam.parameters = new Dictionary<string, string>();
						deviceParam.parameters[deviceTypeChanged] = shaderQualityChange[i].shaderDeviceTypePair[j].deviceType.ToString();
						deviceParams.Add(deviceParam);
                    }
                }
            }
			localParameters.classParams = classParams.ToArray();
			localParameters.deviceParams = deviceParams.ToArray();
        }
    }
	
	/// <summary>
	/// Builds the key for a material's current shader: the shader name, with the _Mode float
	/// appended as a StandardShaderMode name for the two Standard shaders. Example: Standard with
	/// _Mode 2 gives "Standard_Fade"; any other shader gives its name alone.
	/// </summary>
	private string ExShaderName(Material mat)
	{
		return mat.shader.name + ((mat.shader.name == "Standard" || mat.shader.name == "Standard (Specular setup)") ? '_' + ((StandardShaderMode)mat.GetFloat("_Mode")).ToString() : string.Empty);
	}

	/// <summary>
	/// Builds the same key from an inspector entry, so it must stay in step with ExShaderName for
	/// lookups to match.
	/// </summary>
	private string ShaderAndModeName(Shader shader, StandardShaderMode mode)
	{
		return shader.name + ((shader.name == "Standard" || shader.name == "Standard (Specular setup)") ? '_' + mode.ToString() : string.Empty);
	}
}
