/// <summary>
/// Camera targets: the cabin, the trailer and five sensor points named center, front, back, left
/// and right.
/// </summary>
public enum CameraTarget
{
	Cabin,
	Trailer,
	SensorCenter,
	SensorFront,
	SensorBack,
	SensorLeft,
	SensorRight
}
