/*
 * Records and replays the local position and rotation of a moving object for the game state
 * recording. MovingObjectState owns a fixed array of MovingObjectStateRecord, each holding one
 * frame's time plus position and rotation as separate floats. MovingObjectStateRecorder sizes that
 * array in InitObject and fills records through SetRecordValue. On replay, it sets the transform
 * from a record and optionally blends toward the next one. Recording is set up only after
 * GameStateRecorder exists and has recording enabled.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class MovingObjectState : IObjectState
{
	public MovingObjectStateRecord[] records;

	public MovingObjectState (int recordsBufferSize)
	{
		// Every slot is filled up front, so records never holds a null entry.
		records = new MovingObjectStateRecord[recordsBufferSize];
		for(int i=0; i<recordsBufferSize; i++)
		{
			records[i] = new MovingObjectStateRecord();
		}
	}
}

public class MovingObjectStateRecord : IFrameRecord
{
	public float bodyPositionX;
	public float bodyPositionY;
	public float bodyPositionZ;
	public float bodyRotationX;
	public float bodyRotationY;
	public float bodyRotationZ;
	public float bodyRotationW;

	public MovingObjectStateRecord()
	{
		// FrameTime is -1 until SetRecordValue stores a real time.
		FrameTime = -1.0f;
	}

	public MovingObjectStateRecord (float frameTime, Transform transform)
		: this()
	{
		SetRecordValue(frameTime, transform);
	}

	#region IFrameRecord implementation
	public float FrameTime { get; set; }

	public void SetRecordValue (float frameTime, Transform trans)
	{
		this.FrameTime = frameTime;
		this.bodyPositionX = trans.localPosition.x;
		this.bodyPositionY = trans.localPosition.y;
		this.bodyPositionZ = trans.localPosition.z;
		// The quaternion's four components are stored directly rather than as Euler angles, so
		// replay rebuilds the exact rotation.
		this.bodyRotationX = trans.localRotation.x;
		this.bodyRotationY = trans.localRotation.y;
		this.bodyRotationZ = trans.localRotation.z;
		this.bodyRotationW = trans.localRotation.w;
	}
	#endregion
}

public class MovingObjectStateRecorder : IntervalFrameRecorder<MovingObjectStateRecord>
{
	private MovingObjectState movingObjectState;
	private Transform trans;

	private Quaternion bodyRotation = new Quaternion();
	private Vector3 bodyPosition = new Vector3();
	private Quaternion bodyRotationNext = new Quaternion();
	private Vector3 bodyPositionNext = new Vector3();

	public MovingObjectStateRecorder ()
	{
	}

	#region IStateObject implementation
	public override IObjectState ObjectState
	{
		get
		{
			return this.movingObjectState;
		}
	}
	#endregion

	#region IntervalFrameRecorder implementation
	public override MovingObjectStateRecord[] Records {
		get {
			return this.movingObjectState.records;
		}
	}
	#endregion

	protected override void Awake ()
	{
		// The base Awake is held back and run from InitRecording instead, once GameStateRecorder
		// is available.
		StartCoroutine("WaitForGameStateRecorder");
	}

	private IEnumerator WaitForGameStateRecorder()
	{
		while(GameStateRecorder.Instance == null)
		{
			yield return new WaitForEndOfFrame();
		}
		this.InitRecording();
	}

	private void InitRecording()
	{
		// If recording is disabled, trans stays null and RecordFrame stores nothing.
		if(GameStateRecorder.Instance != null && GameStateRecorder.Instance.RecordingEnabled)
		{
			this.trans = this.GetComponent<Transform>();
			base.Awake();
		}
	}

	#region implemented abstract members of IntervalFrameRecorder
	public override void InitObject (float bufferLengthSeconds)
	{
		base.InitObject(bufferLengthSeconds);
		// Slot count is the buffer length divided by recordInterval, rounded up: 10 seconds at 0.3
		// gives 34 records.
		movingObjectState = new MovingObjectState(Mathf.CeilToInt(BufferLengthSeconds / recordInterval));
	}

	public override void RecordFrame (float time)
	{
		if(this.trans != null)
		{
			base.RecordFrame(time);
		}
	}

	protected override void SetObjectState (MovingObjectStateRecord record, MovingObjectStateRecord recordNext, float interpolationProgress)
	{
		this.bodyRotation.x = record.bodyRotationX;
		this.bodyRotation.y = record.bodyRotationY;
		this.bodyRotation.z = record.bodyRotationZ;
		this.bodyRotation.w = record.bodyRotationW;
		this.bodyPosition.x = record.bodyPositionX;
		this.bodyPosition.y = record.bodyPositionY;
		this.bodyPosition.z = record.bodyPositionZ;

		if(recordNext != null)
		{
			this.bodyRotationNext.x = recordNext.bodyRotationX;
			this.bodyRotationNext.y = recordNext.bodyRotationY;
			this.bodyRotationNext.z = recordNext.bodyRotationZ;
			this.bodyRotationNext.w = recordNext.bodyRotationW;
			this.bodyPositionNext.x = recordNext.bodyPositionX;
			this.bodyPositionNext.y = recordNext.bodyPositionY;
			this.bodyPositionNext.z = recordNext.bodyPositionZ;
			// Progress 0 gives record and 1 gives recordNext; at 0.25 between x 0 and x 4 the
			// position is 1. Without recordNext the record is applied as is.
			this.bodyPosition = Vector3.Lerp(this.bodyPosition, this.bodyPositionNext, interpolationProgress);
			this.bodyRotation = Quaternion.Lerp(this.bodyRotation, this.bodyRotationNext, interpolationProgress);
		}
		// Applied in local space, matching how SetRecordValue reads localPosition and
		// localRotation.
		this.trans.transform.localPosition = this.bodyPosition;
		this.trans.transform.localRotation = this.bodyRotation;
	}

	protected override void SetRecordValue (float time, ref MovingObjectStateRecord record)
	{
		record.SetRecordValue(time, this.trans);
	}
	#endregion
}
