using UnityEngine;

public interface IObjectState
{
}

public interface IFrameRecord
{
	float FrameTime { get; set; }
}

public interface IStateObject
{
	IObjectState ObjectState { get; }
	void RecordFrame(float time);
	void PlayFrame(float time);
}

/// <summary>
/// Keeps a record every recordInterval in a ring buffer, the oldest overwritten, and plays them back.
/// </summary>
public abstract class IntervalFrameRecorder<T> : MonoBehaviour, IStateObject where T : class, IFrameRecord
{
	public float recordInterval = 0.1f;
	private int nextRecord;
	private float lastRecordTime = float.NegativeInfinity;

	public float BufferLengthSeconds { get; private set; }

	public abstract T[] Records { get; }

	public abstract IObjectState ObjectState { get; }

	protected virtual void Awake()
	{
		InitObject(GameStateRecorder.Instance.bufferLengthSeconds);
		GameStateRecorder.Instance.Register(this);
	}

	public virtual void InitObject(float bufferLengthSeconds)
	{
		BufferLengthSeconds = bufferLengthSeconds;
	}

	public virtual void RecordFrame(float time)
	{
		if (time - this.lastRecordTime >= this.recordInterval)
		{
			this.lastRecordTime = time;
			SetRecordValue(time, ref Records[this.nextRecord]);
			this.nextRecord = (this.nextRecord + 1) % Records.Length;
		}
	}

	/// <summary>
	/// Applies the newest written record at or before time, interpolated toward the record after it.
	/// </summary>
	public void PlayFrame(float time)
	{
		T[] records = Records;
		int found = -1;
		for (int i = 0; i < records.Length; i++)
		{
			if (records[i].FrameTime >= 0 && records[i].FrameTime <= time && (found == -1 || records[i].FrameTime > records[found].FrameTime))
				found = i;
		}
		if (found == -1)
			return;
		T record = records[found];
		T next = records[(found + 1) % records.Length];
		if (next.FrameTime <= record.FrameTime)
		{
			SetObjectState(record, null, 0);
		}
		else
		{
			SetObjectState(record, next, (time - record.FrameTime) / (next.FrameTime - record.FrameTime));
		}
	}

	protected abstract void SetObjectState(T record, T recordNext, float interpolationProgress);

	protected abstract void SetRecordValue(float time, ref T record);
}
