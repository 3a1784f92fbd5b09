using UnityEngine;

namespace ParkingGame.Gameplay
{
	public class Vehicle : MonoBehaviour
	{
		private Vector3 lastPosition;

		public float Velocity { get; private set; }

		private void Start()
		{
			this.lastPosition = this.transform.localPosition;
		}

		private void Update()
		{
			Velocity = (this.transform.localPosition - this.lastPosition).magnitude / Time.deltaTime;
			this.lastPosition = this.transform.localPosition;
		}
	}
}
