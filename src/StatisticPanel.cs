using System;
using UnityEngine;
using UnityEngine.UI;

// The Statistic menu: games won and lost and the best results.
public class StatisticPanel : MonoBehaviour
{
	public static StatisticPanel Instance { get; private set; }
	public Text wonText;
	public Text lostText;
	public Text scoreBestText;
	public Text stepsBestText;
	public Text timeBestText;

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

	public void SetStatistic()
	{
		wonText.text = Files.ReadParam(Files.Param.GamesWon) ?? "0";
		lostText.text = Files.ReadParam(Files.Param.GamesLost) ?? "0";
		// Bests can be null, shown as empty text; the time as m:ss.
		scoreBestText.text = GameData.Instance.scoreBest?.ToString();
		stepsBestText.text = GameData.Instance.stepsBest?.ToString();
		float? time = GameData.Instance.timeBest;
		timeBestText.text = time == null ? string.Empty : String.Format("{0}:{1:00}", (int)time.Value / 60, (int)time.Value % 60);
	}
}
