/*
 * Singleton panel that fills its three texts from the saved trophy totals, showing 0 for a total
 * never saved; the time is parsed with the invariant culture and cut to a whole number, so 12.9
 * shows 12.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// The Trophy menu: the saved totals.
public class TrophyPanel : MonoBehaviour
{
	public static TrophyPanel Instance { get; private set; }
	public Text scoreText;
	public Text timeText;
	public Text stepsText;

	private void Awake()
	{
		if (!Instance)
		{
			Instance = this;
		}
		else
		{
			Technical.SingletonCloneCreated(this);
		}
	}

	public void SetScore()
	{
		scoreText.text = Files.ReadParam(Files.Param.TrophyScore) ?? "0";
		// Whole minutes.
		timeText.text = ((int)float.Parse(Files.ReadParam(Files.Param.TrophyTime) ?? "0", CultureInfo.InvariantCulture)).ToString();
		stepsText.text = Files.ReadParam(Files.Param.TrophySteps) ?? "0";
	}
}
