/// <summary>
/// Serializable plain data record for one achievement, whose string fields start empty rather than
/// null.
/// </summary>
[System.Serializable]
public class Achievement
{
	public string type = string.Empty;
	public float goal;
	public int reward;
	public string label1 = string.Empty;
	public string label2 = string.Empty;
	public string description = string.Empty;
	public string image = string.Empty;
}
