namespace ParkingGame.Cameras
{
	public enum RelativeCameraPosition
	{
		Back,
		Center,
		Front,
		Right,
		Left
	}

	public enum CameraType
	{
		Outside
	}
}
