using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the registered objects each frame, or plays them back during a replay.
/// </summary>
public class GameStateRecorder : MonoBehaviour
{
	public enum RecorderState
	{
		Recording,
		Replaying
	}

	public static GameStateRecorder Instance { get; private set; }

	public bool RecordingEnabled = true;
	public float bufferLengthSeconds = 10;
	private List<IStateObject> stateObjects = new List<IStateObject>();
	private float replayTime;
	private float replayEndTime;

	public RecorderState State { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	public void Register(IStateObject stateObject)
	{
		this.stateObjects.Add(stateObject);
	}

	private void Update()
	{
		if (State == RecorderState.Recording)
		{
			foreach (IStateObject stateObject in this.stateObjects)
				stateObject.RecordFrame(Time.timeSinceLevelLoad);
		}
		else
		{
			this.replayTime += Time.deltaTime;
			if (this.replayTime > this.replayEndTime)
			{
				State = RecorderState.Recording;
				return;
			}
			foreach (IStateObject stateObject in this.stateObjects)
				stateObject.PlayFrame(this.replayTime);
		}
	}

	/// <summary>
	/// Replays from bufferLengthSeconds before now, not before the level's start, up to now.
	/// </summary>
	public void StartReplay()
	{
		this.replayEndTime = Time.timeSinceLevelLoad;
		this.replayTime = Math.Max(0, this.replayEndTime - this.bufferLengthSeconds);
		State = RecorderState.Replaying;
	}
}
