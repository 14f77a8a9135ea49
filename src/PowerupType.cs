/// <summary>
/// Kinds of power-up; several Powerups/ prefabs share one, such as Money.
/// </summary>
[System.Serializable]
public enum PowerupType
{
	Money,
	Boost,
	MegaBoost,
	Timer,
	Wings,
	Recovery,
	Sharpnado,
	BonusGame
}
