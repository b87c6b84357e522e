using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// Saved settings: one text file per param under Application.persistentDataPath.
public static class Files
{
    public enum Param
    {
        Coins, IsLeftHandMode, IsDrawThree, IsVegasMode, WinningDeal, Complexity, GameSeed,
        ScoreBest, StepsBest, TimeBest, PlayerId, BackgroundId, BackId,
        GamesWon, GamesLost, TrophyScore, TrophyTime, TrophySteps
    }

    private static string PathOf(Param param)
    {
        return Path.Combine(Application.persistentDataPath, param + ".txt");
    }

    // A bool is saved as "1" or "0"
    public static void SaveParam(Param param, object value)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        string text = value is bool b ? (b ? "1" : "0") : Convert.ToString(value, CultureInfo.InvariantCulture);
        File.WriteAllText(PathOf(param), text);
    }

    // null when nothing is saved
    public static string ReadParam(Param param)
    {
        string path = PathOf(param);
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    // Adds to a saved number (0 when missing) and returns the new total
    public static float AddToParam(Param param, float amount)
    {
        string text = ReadParam(param);
        float total = (string.IsNullOrEmpty(text) ? 0f : float.Parse(text, CultureInfo.InvariantCulture)) + amount;
        SaveParam(param, total);
        return total;
    }
}
