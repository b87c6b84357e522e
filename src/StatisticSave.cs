// Counts won and lost games and keeps the best results.
public static class StatisticSave
{
	/// <summary>
	/// Adds one win, then checks each best on its own: higher score, fewer steps, shorter time,
	/// with a null best always replaced; for example, a best of 80 steps and Game.Steps 75 saves
	/// 75.
	/// </summary>
	public static void SaveWon(int score)
	{
		Files.AddToParam(Files.Param.GamesWon, 1);
		GameData data = GameData.Instance;
		if (data.scoreBest == null || score > data.scoreBest)
		{
			data.scoreBest = score;
			Files.SaveParam(Files.Param.ScoreBest, score);
		}
		if (data.stepsBest == null || Game.Steps < data.stepsBest)
		{
			data.stepsBest = Game.Steps;
			Files.SaveParam(Files.Param.StepsBest, Game.Steps);
		}
		if (data.timeBest == null || Game.Instance.GameTime < data.timeBest)
		{
			data.timeBest = Game.Instance.GameTime;
			Files.SaveParam(Files.Param.TimeBest, Game.Instance.GameTime);
		}
	}

	public static void SaveLose()
	{
		Files.AddToParam(Files.Param.GamesLost, 1);
	}
}
