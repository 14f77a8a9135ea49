/// <summary>
/// Kinds of enemy; Run gives each Enemies/ prefab one of these.
/// </summary>
[System.Serializable]
public enum EnemyType
{
	stationary,
	running,
	diving
}
