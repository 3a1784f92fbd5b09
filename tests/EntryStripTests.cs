using ParkingGame.Gameplay;
using UnityEngine;
using Xunit;

public class EntryStripTests : GameTest
{
	private readonly EntryStripAnimator gate;
	private readonly Collider car;

	/// <summary>
	/// A level with the gate and the player's car 10 m before it; its first frame has run.
	/// </summary>
	public EntryStripTests()
	{
		GameObject level = new GameObject("level");
		level.AddComponent<GameStateRecorder>();
		GameManager gameManager = level.AddComponent<GameManager>();
		this.gate = new GameObject("gate").AddComponent<EntryStripAnimator>();
		this.gate.strip = new GameObject("strip").transform;
		this.gate.sound = this.gate.gameObject.AddComponent<AudioSource>();
		this.car = new GameObject("car").AddComponent<Collider>();
		this.car.gameObject.layer = 15;
		this.car.transform.localPosition = new Vector3(0, 0, -10);
		gameManager.vehicle = this.car.gameObject.AddComponent<Vehicle>();
		Frames(1);
	}

	private float Angle
	{
		get { return this.gate.strip.localEulerAngles.x; }
	}

	/// <summary>
	/// Each frame the car moves on at the speed and the gate gets the message, if any, as the physics would send it.
	/// </summary>
	private void Drive(string message, float speed, int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			this.car.transform.localPosition = new Vector3(0, 0, this.car.transform.localPosition.z + speed * 0.125f);
			if (message != null)
				this.gate.gameObject.SendMessage(message, this.car);
			Frames(1);
		}
	}

	[Fact]
	public void StripOpensOnceTheCarStoppedAndClosesAfterItLeft()
	{
		Drive("OnTriggerEnter", 4, 1);
		Drive("OnTriggerStay", 4, 3);
		Assert.Equal(0, Angle, 0);
		Drive("OnTriggerStay", 0, 4);
		Assert.True(Angle > 10 && this.gate.sound.isPlaying);
		Drive("OnTriggerStay", 0, 24);
		Assert.Equal(90, Angle, 0);
		Assert.False(this.gate.sound.isPlaying);
		Drive("OnTriggerExit", 4, 1);
		Drive(null, 4, 60);
		Assert.Equal(0, Angle, 0);
		Assert.False(this.gate.sound.isPlaying);
	}

	[Theory]
	[InlineData(15, false)]
	[InlineData(30, true)]
	public void OnlyThePlayersVehicleWaitsForItsSpeed(int layer, bool opens)
	{
		this.car.gameObject.layer = layer;
		Drive("OnTriggerEnter", 4, 1);
		Drive("OnTriggerStay", 4, 8);
		Assert.Equal(opens, Angle > 10);
	}

	/// <summary>
	/// The car stays past the close set for 2 s after the strip opened and leaves during the close's 2 s wait.
	/// </summary>
	[Fact]
	public void CarLeavingWhileTheCloseWaitsClosesIt()
	{
		Drive("OnTriggerEnter", 0, 1);
		Drive("OnTriggerStay", 0, 46);
		Drive("OnTriggerExit", 4, 1);
		Drive(null, 4, 60);
		Assert.Equal(0, Angle, 0);
	}

	[Fact]
	public void CarStayingInsideKeepsItOpen()
	{
		Drive("OnTriggerEnter", 0, 1);
		Drive("OnTriggerStay", 0, 30);
		for (int i = 0; i < 96; i++)
		{
			Drive("OnTriggerStay", 0, 1);
			Assert.Equal(90, Angle, 0);
		}
	}

	[Fact]
	public void OtherLayersAreIgnored()
	{
		this.car.gameObject.layer = 0;
		Drive("OnTriggerEnter", 0, 1);
		Drive("OnTriggerStay", 0, 16);
		Assert.Equal(0, Angle);
		Assert.False(this.gate.sound.isPlaying);
	}

	[Fact]
	public void StripDoesNotMoveDuringReplay()
	{
		this.car.gameObject.layer = 30;
		Frames(40);
		GameStateRecorder.Instance.StartReplay();
		Drive("OnTriggerEnter", 0, 1);
		Drive("OnTriggerStay", 0, 16);
		Assert.Equal(0, Angle);
	}

	[Fact]
	public void VehicleLoadedResetsTheStripClosed()
	{
		this.car.gameObject.layer = 30;
		this.gate.gameObject.SendMessage("OnTriggerEnter", this.car);
		Assert.True(Angle > 10);
		Drive("OnTriggerStay", 0, 1);
		Assert.Equal(0, Angle);
		Drive(null, 0, 8);
		Assert.Equal(0, Angle);
	}
}
