/// <summary>
/// Lists video zone kinds with fixed integer values: None as 0, Interstitial as 1 and V4VC as 2.
/// </summary>
public enum ADCVideoZoneType {
	None = 0,
	Interstitial = 1,
	V4VC = 2
}
