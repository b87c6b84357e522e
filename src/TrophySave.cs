// Totals of score, minutes and steps over all games.
public static class TrophySave
{
	public static void SaveNewScore(int score)
	{
		Files.AddToParam(Files.Param.TrophyScore, score);
	}

	public static void SaveNewTime(float minutes)
	{
		Files.AddToParam(Files.Param.TrophyTime, minutes);
	}

	public static void SaveNewStep(int steps)
	{
		Files.AddToParam(Files.Param.TrophySteps, steps);
	}
}
