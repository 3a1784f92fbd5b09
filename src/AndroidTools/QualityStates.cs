namespace AndroidTools
{
	/// <summary>
	/// 0, the value when nothing is saved, is the first run.
	/// </summary>
	public enum FirstRunState
	{
		FirstRun,
		NotFirstRun
	}

	public enum ButtonQualityState
	{
		Off,
		On
	}
}
