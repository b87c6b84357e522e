/*
 * Keeps the player's persistent state as a scene singleton: the coin balance, the game settings
 * restored from saved parameters, the best results, and the sending of daily-challenge results to
 * the remote database. The Coins setter clamps the value, saves it and refreshes every bound Text,
 * and Start restores the saved balance through it. LoadGameData copies each saved parameter into
 * the Game, Settings and GameLogic singletons, so all of them must exist before it runs. DailyWon
 * wraps one result and starts a coroutine that reads the stored result first and writes only when
 * the new one counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameData : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; any later GameData in the scene is passed to
	/// Technical.SingletonCloneCreated instead.
	/// </summary>
	public static GameData Instance { get; private set; }
	/// <summary>
	/// The Coins setter rewrites every entry here, so each element must be assigned in the scene.
	/// </summary>
	public Text[] coinsOutputs;
	/// <summary>
	/// Stays null until Network.GetPlayerId assigns it; while null, string concatenation adds
	/// nothing to the database paths built from it.
	/// </summary>
	public static long? playerId = null;

	private int _complexity;
	private int _winningDeal;
	/// <summary>
	/// These three stay null unless LoadGameData finds a saved non-empty value, so null means no
	/// best result recorded.
	/// </summary>
	public int? scoreBest = null;
	public int? stepsBest = null;
	public float? timeBest = null;

	public int Complexity
	{
		get
		{
			return _complexity;
		}
		set
		{
			Debug.Log("Complexity has been changed from " + _complexity + " to " + value);
			_complexity = value;
		}
	}
	public int WinningDeal
	{
		get
		{
			return _winningDeal;
		}
		set
		{
			Debug.Log("WinningDeal has been changed from " + _winningDeal + " to " + value);
			_winningDeal = value;
		}
	}

	/// <summary>
	/// Static, so the balance is shared by every caller; it stays 0 until Start loads the saved
	/// value.
	/// </summary>
	private static int _coins = 0;
	public static int Coins
	{
		get
		{
			return _coins;
		}
		set
		{
			// Negative input is stored as 0, for example setting -20 saves and shows 0; every
			// change is written to storage at once.
			_coins = value > 0 ? value : 0;
			Files.SaveParam(Files.Param.Coins, _coins);
			// Reads Instance, so setting Coins before any GameData has run Awake throws a
			// NullReferenceException.
			foreach (Text t in Instance.coinsOutputs)
			{
				t.text = _coins.ToString();
			}
		}
	}

	void Awake()
	{
		// Unity's Object-to-bool conversion is false for both null and destroyed objects, so a
		// destroyed singleton is replaced.
		if (!Instance)
		{
			Instance = this;
		}
		else
		{
			Technical.SingletonCloneCreated(this);
		}
	}

	private void Start()
	{
		string coins = Files.ReadParam(Files.Param.Coins);
		// With no saved value a new player starts with 450 coins; a saved value that is not an
		// integer makes Convert.ToInt32 throw.
		if (string.IsNullOrEmpty(coins))
		{
			Coins = 450;
		}
		else
		{
			Coins = Convert.ToInt32(coins);
		}

	}

	/// <summary>
	/// Each setting follows one pattern: a saved non-empty value is parsed, otherwise a default
	/// applies; ReadParam is called twice per setting.
	/// </summary>
	public static void LoadGameData()
	{
		Debug.Log("LoadGameData Start");

		// Only "1" turns left-hand mode on; another non-empty value leaves IsLeftHandMode as it
		// was, and a missing value sets it to false.
		if (!string.IsNullOrEmpty(Files.ReadParam(Files.Param.IsLeftHandMode)))
		{
			if (Files.ReadParam(Files.Param.IsLeftHandMode) == "1")
			{
				// The catch logs the failure so the remaining settings still load.
				try
				{
					Game.Instance.IsLeftHandMode = true;
					// This mirrors the layout and must run exactly once per load, because a second
					// pass would undo it.
					Settings.MirrorStacks();
				}
				catch (System.Exception e)
				{
					Debug.LogError("Error during SwitchHandMode at the start: " + e);
				}
			}
		}
		else
		{
			Debug.Log(Game.Instance.IsLeftHandMode);
			Game.Instance.IsLeftHandMode = false;
		}

		// With no saved value only Settings is set to draw three; Game.isDrawThreeGame is left
		// unchanged.
		if (!string.IsNullOrEmpty(Files.ReadParam(Files.Param.IsDrawThree)))
		{
			if (Files.ReadParam(Files.Param.IsDrawThree) == "1")
			{
				Settings.Instance.IsDrawThree = true;
				Game.Instance.isDrawThreeGame = true;
			}
			else
			{
				Settings.Instance.IsDrawThree = false;
				Game.Instance.isDrawThreeGame = false;
			}
		}
		else
		{
			Settings.Instance.IsDrawThree = true;
			Debug.Log("sdsdsdsd");
		}

		// A missing value turns Vegas mode on in both Settings and Game.
		if (!string.IsNullOrEmpty(Files.ReadParam(Files.Param.IsVegasMode)))
		{
			if (Files.ReadParam(Files.Param.IsVegasMode) == "1")
			{
				Settings.Instance.IsVegasMode = true;
				Game.Instance.IsVegasModeGame = true;
			}
			else
			{
				Settings.Instance.IsVegasMode = false;
				Game.Instance.IsVegasModeGame = false;
			}
		}
		else
		{
			Settings.Instance.IsVegasMode = true;
			Game.Instance.IsVegasModeGame = true;
		}

		// Defaults when nothing is saved: WinningDeal 70 and Complexity 30.
		if (!string.IsNullOrEmpty(Files.ReadParam(Files.Param.WinningDeal)))
		{
			Instance.WinningDeal = Convert.ToInt32(Files.ReadParam(Files.Param.WinningDeal));
			Debug.Log(Instance.WinningDeal);
		}
		else
		{
			Instance.WinningDeal = 70;
			Debug.Log(Instance.WinningDeal);
		}

		if (!string.IsNullOrEmpty(Files.ReadParam(Files.Param.Complexity)))
		{
			Instance.Complexity = Convert.ToInt32(Files.ReadParam(Files.Param.Complexity));
			Debug.Log(Instance.Complexity);
		}
		else
		{
			Instance.Complexity = 30;
			Debug.Log(Instance.Complexity);
		}

		// Without a saved seed a fresh non-negative random int is used.
		if (!string.IsNullOrEmpty(Files.ReadParam(Files.Param.GameSeed)))
		{
			GameLogic.Instance.gameSeed = Convert.ToInt32(Files.ReadParam(Files.Param.GameSeed));
		}
		else
		{
			GameLogic.Instance.gameSeed = new System.Random().Next();
		}


		if (!string.IsNullOrEmpty(Files.ReadParam(Files.Param.ScoreBest)))
		{
			var str = Files.ReadParam(Files.Param.ScoreBest);
			Debug.Log(str);
			Instance.scoreBest = str == null ? null : (int?)Convert.ToInt32(str);
		}
		if (!string.IsNullOrEmpty(Files.ReadParam(Files.Param.StepsBest)))
		{
			var str = Files.ReadParam(Files.Param.StepsBest);
			Instance.stepsBest = str == null ? null : (int?)Convert.ToInt32(str);
		}
		if (!string.IsNullOrEmpty(Files.ReadParam(Files.Param.TimeBest)))
		{
			var str = Files.ReadParam(Files.Param.TimeBest);
			Instance.timeBest = str == null ? null : (float?)Convert.ToSingle(str);
		}
		Debug.Log("LoadGameData End");
	}

	/// <summary>
	/// isOnTime compares only year, month and day, so a result counts as on time only for today's
	/// date, at any hour.
	/// </summary>
	public void DailyWon(int steps, float time, DateTime dailyDate)
	{
		DailyGameResult dailyGameResult = new DailyGameResult
		{
			time = time,
			steps = steps,
			isOnTime = (dailyDate.Year == DateTime.Today.Year && dailyDate.Month == DateTime.Today.Month && dailyDate.Day == DateTime.Today.Day)
		};

		Instance.StartCoroutine(DailyWonServerSave(dailyGameResult, dailyDate));
	}
	/// <summary>
	/// JsonUtility serializes these public fields, so their names become the JSON keys stored on
	/// the server.
	/// </summary>
	[System.Serializable]
	public class DailyGameResult
	{
		public bool isOnTime;
		public int steps;
		public float time;
	}
	/// <summary>
	/// Order: fetch the stored result for the date; if none exists, read the crown count, add one
	/// when on time and show it; then write when this is the first result or a faster one. Example:
	/// stored time 120 and new 95 writes the new result, new 130 writes nothing.
	/// </summary>
	IEnumerator DailyWonServerSave(DailyGameResult dailyGameResult, DateTime dailyDate)
	{
		Debug.Log(dailyGameResult);
		// The same result is stored twice, once under the date's user list and once under the
		// user's date list.
		string serverGlobalPath = "daily/" + Technical.ConvertDateTimeToDateString(dailyDate) + "/users/" + playerId;
		string serverUserPath = "users/" + playerId + "/daily/" + Technical.ConvertDateTimeToDateString(dailyDate);
		string crownsCountPath = "users/" + playerId;

		DailyGameResult dailyGameOld = null;
		yield return FirebaseDatabaseScript.Instance.GetDailyData(dailyDate, result => dailyGameOld = result);
		// -1 marks that the crown count was not read, which happens whenever a stored result
		// exists.
		int crowns = -1;
		FirebaseDatabaseScript.ReadRequest<string> readRequest
			= new FirebaseDatabaseScript.ReadRequest<string>(crownsCountPath, "crowns");
		if (dailyGameOld == null)
		{
			yield return FirebaseDatabaseScript.ReadValue(readRequest);

			// Convert.ToInt32 on a null string returns 0, so a user with no crowns field starts
			// from 0.
			crowns = Convert.ToInt32(readRequest.value);
			if (dailyGameResult.isOnTime)
			{
				crowns += 1;
			}
			Daily.Instance.CrownsAllTime = crowns;
		}


		Debug.Log(dailyGameOld);
		if (dailyGameOld == null || dailyGameOld.time > dailyGameResult.time)
		{
			if (dailyGameOld != null)
			{
				// A faster replay keeps the original on-time flag, so improving a past result
				// cannot earn on-time status.
				dailyGameResult.isOnTime = dailyGameOld.isOnTime;
			}
			string msg = JsonUtility.ToJson(dailyGameResult);
			FirebaseDatabaseScript.WriteRequest<string> writeRequest
				= new FirebaseDatabaseScript.WriteRequest<string>(serverGlobalPath, msg, true);
			FirebaseDatabaseScript.WriteValue(writeRequest);

			FirebaseDatabaseScript.WriteRequest<string> writeRequest1
				= new FirebaseDatabaseScript.WriteRequest<string>(serverUserPath, msg, true);
			FirebaseDatabaseScript.WriteValue(writeRequest1);

			// Crowns are written only on the first completion of the date, matching the single
			// increment above.
			if (dailyGameOld == null && crowns != -1)
			{
				FirebaseDatabaseScript.WriteRequest<string> writeRequest2
					= new FirebaseDatabaseScript.WriteRequest<string>(crownsCountPath + "/crowns", crowns + "", false);
				FirebaseDatabaseScript.WriteValue(writeRequest2);
			}
		}
		Debug.Log(dailyGameResult);
	}

}
