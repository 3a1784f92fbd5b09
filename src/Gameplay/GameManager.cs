using System;
using System.Collections;
using UnityEngine;

namespace ParkingGame.Gameplay
{
	public class GameManager : MonoBehaviour
	{
		public static GameManager Instance { get; private set; }

		public event Action LevelLoaded;
		public event Action VehicleLoaded;
		public Vehicle vehicle;

		public Vehicle Vehicle
		{
			get
			{
				return this.vehicle;
			}
		}

		private void Awake()
		{
			Instance = this;
		}

		private void Start()
		{
			StartCoroutine("RaiseLoaded");
		}

		/// <summary>
		/// Waits one frame, so every Start of the level has subscribed.
		/// </summary>
		private IEnumerator RaiseLoaded()
		{
			yield return null;
			if (LevelLoaded != null)
				LevelLoaded();
			if (VehicleLoaded != null)
				VehicleLoaded();
		}
	}
}
