/*
 * Tests GameStateRecorder and MovingObjectStateRecorder on a car moved 1 m per 0.125 s frame,
 * which is recorded every 0.25 s. It covers the buffer that keeps only the newest records and
 * replay that walks the car back along its path before recording resumes. It also covers PlayFrame
 * interpolation and disabled recording.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ReplayTests : GameTest
{
	private GameStateRecorder recorder;

	private MovingObjectStateRecorder Car(bool recordingEnabled, float bufferLengthSeconds)
	{
		this.recorder = new GameObject("level").AddComponent<GameStateRecorder>();
		this.recorder.RecordingEnabled = recordingEnabled;
		this.recorder.bufferLengthSeconds = bufferLengthSeconds;
		GameObject car = new GameObject("car");
		// The car stays inactive while its recorder is added, so the 0.25 s interval is set before
		// the component's activation callbacks run.
		car.SetActive(false);
		MovingObjectStateRecorder carRecorder = car.AddComponent<MovingObjectStateRecorder>();
		carRecorder.recordInterval = 0.25f;
		car.SetActive(true);
		return carRecorder;
	}

	/// <summary>
	/// Moves the car 1 m on Z each frame of 0.125 s: a record every other frame.
	/// </summary>
	private static void Drive(MovingObjectStateRecorder car, int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			car.transform.localPosition = new Vector3(0, 0, car.transform.localPosition.z + 1);
			Frames(1);
		}
	}

	[Fact]
	public void ReplayPutsTheCarBackAlongItsPathThenRecordsAgain()
	{
		MovingObjectStateRecorder car = Car(true, 10);
		// After 16 frames the replay starts at the oldest record, z = 1. It reaches z = 15 after
		// 15 more frames, and the next frame switches back to Recording.
		Drive(car, 16);
		this.recorder.StartReplay();
		Frames(1);
		Assert.Equal(1, car.transform.localPosition.z);
		Frames(1);
		Assert.Equal(2, car.transform.localPosition.z, 3);
		Frames(14);
		Assert.Equal(GameStateRecorder.RecorderState.Replaying, this.recorder.State);
		Assert.Equal(15, car.transform.localPosition.z);
		Frames(1);
		Assert.Equal(GameStateRecorder.RecorderState.Recording, this.recorder.State);
		Drive(car, 2);
		Assert.True(car.Records.Max(r => r.FrameTime) > 2);
	}

	[Fact]
	public void BufferHoldsTheNewestRecordsRoundedUp()
	{
		// A 0.9 s buffer at one record per 0.25 s holds 4 records, since 3.6 is rounded up. After
		// 12 frames, which is 1.5 s, they span 0.625 to 1.375 s.
		MovingObjectStateRecorder car = Car(true, 0.9f);
		Drive(car, 12);
		Assert.Equal(4, car.Records.Length);
		Assert.Equal(0.625f, car.Records.Min(r => r.FrameTime));
		Assert.Equal(1.375f, car.Records.Max(r => r.FrameTime));
	}

	[Fact]
	public void PlaybackInterpolatesOnlyBetweenTwoRecords()
	{
		MovingObjectStateRecorder car = Car(true, 10);
		Drive(car, 4);
		// Time 0.25 falls between two records and gives z = 2. Time 5 is past the last record and
		// gives that record's z = 3 with no extrapolation.
		car.PlayFrame(0.25f);
		Assert.Equal(2, car.transform.localPosition.z, 3);
		car.PlayFrame(5);
		Assert.Equal(3, car.transform.localPosition.z);
	}

	[Fact]
	public void NothingIsRecordedWithRecordingDisabled()
	{
		MovingObjectStateRecorder car = Car(false, 10);
		Drive(car, 4);
		Assert.Null(car.ObjectState);
	}
}
