/// <summary>
/// Serializable list of the three control types a player can use.
/// </summary>
[System.Serializable]
public enum ControlType
{
	accelerometer,
	tap,
	swipe
}
