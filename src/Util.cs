using UnityEngine;

namespace ParkingGame
{
	public static class Util
	{
		/// <summary>
		/// Sets the render queue back from the material's Standard "_Mode".
		/// </summary>
		public static void setBackStandardShaderRenderQueue(Material material)
		{
			switch ((ChangeShadersOnTargetPerformance.StandardShaderMode)material.GetFloat("_Mode"))
			{
				case ChangeShadersOnTargetPerformance.StandardShaderMode.Opaque:
					material.renderQueue = -1;
					break;
				case ChangeShadersOnTargetPerformance.StandardShaderMode.Cutout:
					material.renderQueue = 2450;
					break;
				default:
					material.renderQueue = 3000;
					break;
			}
		}
	}
}
