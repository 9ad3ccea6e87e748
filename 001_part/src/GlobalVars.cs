using UnityEngine;

/// <summary>
/// The player's total score, kept under PlayerPrefs "totalScore".
/// </summary>
public class GlobalVars {

	private static int totalScore;

	public static int score {
		get { return totalScore; }
		set {
			totalScore = value;
			PlayerPrefs.SetInt("totalScore", totalScore);
		}
	}
}
