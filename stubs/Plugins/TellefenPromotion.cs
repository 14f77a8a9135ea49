// Stand-in of the partner promotion plug-in: nothing to show after a run; its buttons print.
using System.Collections;
using UnityEngine;

public class TellefenPromotion : MonoBehaviour
{
	private static TellefenPromotion instance;
	
	public IEnumerator OnGameOver()
	{
		yield break;
	}
	
	public void Enter()
	{
		Debug.Log("promotion: enter");
	}
	
	public void TermsAndConditions()
	{
		Debug.Log("promotion: terms and conditions");
	}
	
	public void TellefenScoreboard()
	{
		Debug.Log("promotion: scoreboard");
	}
	
	public static TellefenPromotion Instance()
	{
		if (instance == null)
		{
			instance = new GameObject("TellefenPromotion").AddComponent(typeof(TellefenPromotion)) as TellefenPromotion;
			DontDestroyOnLoad(instance);
		}
		
		return instance;
	}
}
