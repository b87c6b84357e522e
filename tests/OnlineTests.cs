/*
 * Starts online Hosts on folders holding a database.json and checks what the game reads from it
 * and writes back: player ids, registration, the daily bonus streak, the calendar and daily
 * challenge results. Key formats a date the way the database keys do. Player prepares a folder for
 * player 0 with a chosen history. Several tests close one Host and start another on the same
 * folder, so each check covers persistence as well as the running game.
 */
using Xunit;

// The online parts against the database stand-in: the player id, the daily bonus and the daily challenge.
public class OnlineTests
{
	/// <summary>
	/// Year, unpadded month and two-digit day: the 5th day of the 3rd month gives
	/// "&lt;year&gt;-3-05".
	/// </summary>
	static string Key(DateTime date) => $"{date.Year}-{date.Month}-{date.Day:00}";

	// A player 0 whose database holds the given JSON under users/0 (and more at the root).
	static string Player(string user, string root = "")
	{
		string folder = Directory.CreateTempSubdirectory("klondike").FullName;
		Directory.CreateDirectory(Path.Combine(folder, "player"));
		File.WriteAllText(Path.Combine(folder, "player", "PlayerId.txt"), "0");
		// root is appended after the users object, so a non-empty root must begin with a comma, as
		// the calendar test's does.
		File.WriteAllText(Path.Combine(folder, "database.json"), "{\"users\":{\"0\":{" + user + "}}" + root + "}");
		return folder;
	}

	[Fact]
	public void TheFirstStartTakesTheNextPlayerIdAndLaterStartsReadItBack()
	{
		using Host first = new Host();
		// Screen forces the start, which registers the player before the Host is disposed.
		first.Screen();
		first.Dispose();
		Assert.Equal("0", first.Param("PlayerId"));
		Assert.Contains("\"0\":{\"name\":\"0\",\"registration\":\"" + Key(DateTime.Today) + "\"", first.Database);
		// This folder holds a copy of the database that already has user 0, but no local player
		// id, so the start takes the next id, 1.
		string second = Directory.CreateTempSubdirectory("klondike").FullName;
		File.Copy(Path.Combine(first.Folder, "database.json"), Path.Combine(second, "database.json"));
		using (Host host = new Host(second)) host.Screen();
		Assert.Contains("\"1\":{\"name\":\"1\"", File.ReadAllText(Path.Combine(second, "database.json")));
		// Reopening the first folder reads its stored id, so no user 1 is added to its database.
		using (Host again = new Host(first.Folder)) again.Screen();
		Assert.DoesNotContain("\"1\":", first.Database);
	}

	[Fact]
	public void TheDailyBonusGivesItsCoinsOnceADay()
	{
		using Host host = new Host();
		Assert.Contains("  Box1 [BoxShadow] (-300.0, 0.0)", host.Screen("DailyBonus"));
		host.Send("call DailyBonus.GetBonus");
		// The starting 450 coins plus the first box give 500.
		Assert.Equal("500", host.Text("Coins"));
		Assert.Contains("playing CoinsShower", host.Screen("Managers")[0]);
		// The streak is counted from 0, so a first day stores entersSeries 0.
		Assert.Contains("\"latestEnter\":\"" + Key(DateTime.Today) + "\",\"entersSeries\":\"0\"", host.Database);
		host.Dispose();
		using Host again = new Host(host.Folder);
		// A second start on the same day shows no bonus and keeps the coins.
		Assert.DoesNotContain(again.Screen(), l => l.Contains("DailyBonus"));
		Assert.Equal("500", again.Text("Coins"));
	}

	[Fact]
	public void TheBonusStreakGoesOnAfterYesterdayOnly()
	{
		// After a gap the bonus shows again, with the streak started over.
		using (Host late = new Host(Player("\"latestEnter\":\"" + Key(DateTime.Today.AddDays(-2)) + "\",\"entersSeries\":\"2\"")))
		{
			// Four spaces here because the full screen nests the bonus boxes one level deeper than
			// Screen("DailyBonus") does.
			Assert.Contains("    Box1 [BoxShadow] (-300.0, 0.0)", late.Screen());
			late.Send("call DailyBonus.GetBonus");
			Assert.Equal("500", late.Text("Coins"));
			Assert.Contains("\"entersSeries\":\"0\"", late.Database);
		}
		using Host host = new Host(Player("\"latestEnter\":\"" + Key(DateTime.Today.AddDays(-1)) + "\",\"entersSeries\":\"2\""));
		var boxes = host.Screen("DailyBonus");
		Assert.Equal(new[] { "BoxUnlocked", "BoxUnlocked", "BoxUnlocked", "BoxShadow", "BoxDefault" },
			Enumerable.Range(1, 5).Select(i => boxes.First(l => l.StartsWith("  Box" + i)).Split('[', ']')[1]));
		host.Send("call DailyBonus.GetBonus");
		// The fourth box adds 200 to the starting 450, and the streak moves from 2 to 3.
		Assert.Equal("650", host.Text("Coins"));
		Assert.Contains("\"entersSeries\":\"3\"", host.Database);
	}

	[Fact]
	public void TheCalendarMarksWonAndCrownedDaysAndPreviewsADay()
	{
		DateTime today = DateTime.Today;
		DateTime Day(int day) => new DateTime(today.Year, today.Month, day);
		using Host host = new Host(Player(
			"\"crowns\":\"5\",\"daily\":{\"" + Key(Day(1)) + "\":{\"isOnTime\":false},\"" + Key(Day(2)) + "\":{\"isOnTime\":true}}",
			",\"daily\":{\"" + Key(Day(1)) + "\":{\"users\":{\"0\":{\"isOnTime\":false}}},\"" + Key(Day(3)) + "\":{\"users\":{\"0\":{\"isOnTime\":\"yes\"}}}}"));
		host.Send("call UI.ShowMenu 5");
		var calendar = host.Screen("DailyChallenge");
		// Days are placed 100 apart along x: day 1 at -300, day 2 at -200 and, later, day 4 at 0.
		Assert.Contains("  Day1 [Win] (-300.0, 400.0)", calendar);
		Assert.Contains("  Day2 [Crown] (-200.0, 400.0)", calendar);
		Assert.Equal(DateTime.DaysInMonth(today.Year, today.Month), calendar.Count(l => l.StartsWith("  Day") && l.Contains('[')));
		// The all-time count comes from the stored crowns. The month count is 1, from the single
		// on-time day of this month.
		Assert.Equal(new[] { "5", "1", today.ToString("MMMM") + " " + today.Day },
			new[] { "CrownsAllTime", "CrownsMonth", "DateText" }.Select(host.Text));
		host.Send("click Day1");
		Assert.Equal(new[] { today.ToString("MMMM") + " 1", "Solved" }, new[] { "DateText", "SolvedText" }.Select(host.Text));
		// A stored value that is not a bool, and no value at all, are unsolved.
		host.Send("click Day3");
		Assert.Equal("Unsolved", host.Text("SolvedText"));
		host.Send("click Day4");
		Assert.Equal("Unsolved", host.Text("SolvedText"));
		// A later refresh reads the database again.
		File.WriteAllText(Path.Combine(host.Folder, "database.json"), "{\"users\":{\"0\":{\"crowns\":\"7\",\"daily\":{\"" + Key(Day(4)) + "\":{\"isOnTime\":true}}}}}");
		// The wait lets the refresh finish before the labels are read.
		host.Send("call Daily.RefreshDaily", "wait 0.1");
		Assert.Equal(new[] { "7", "1" }, new[] { "CrownsAllTime", "CrownsMonth" }.Select(host.Text));
		Assert.Contains("  Day4 [Crown] (0.0, 400.0)", host.Screen("DailyChallenge"));
	}

	[Fact]
	public void OfflineTheDailyChallengeFallsBackToMainWithAPopup()
	{
		using Host host = Host.Offline();
		host.Send("call UI.ShowMenu 5");
		Assert.Equal("Please, connect to the Internet...", host.Text("Message"));
		Assert.Contains(host.Screen("Canvas"), l => l.StartsWith("  Main"));
		host.Send("call Popup.Close");
		Assert.DoesNotContain(host.Screen("Canvas"), l => l.Contains("Popup"));
	}

	// Today's challenge as a winning deal of complexity 0 in draw 1, played through.
	static void WinDaily(Host host, params string[] before)
	{
		// The extra commands run after the calendar opens and before the daily game starts.
		host.Send("call UI.ShowMenu 5");
		host.Send(before);
		host.Send("call Daily.StartDailyGame");
		host.PlayToFoundations();
		// Waiting after the last card reaches the foundations lets the win be processed and saved.
		host.Send("wait 15");
	}

	[Fact]
	public void WinningTodaysChallengeSavesItAndCountsOneCrown()
	{
		using Host host = new Host();
		host.Send("call DailyBonus.GetBonus", "call UI.ShowMenu 2", "call Settings.SwitchDrawThree", "call Settings.SwitchVegasMode",
			"call UI.ShowMenu 6", "set ComplexitySlider 0", "call Winning.WinningDealSaved");
		WinDaily(host);
		// Cuts today's result from the user's daily entry, up to its first closing brace.
		string key = Key(DateTime.Today), result = host.Database.Split("\"daily\":{\"" + key + "\":")[1].Split('}')[0];
		Assert.StartsWith("{\"isOnTime\":true", result);
		// The same result is also stored under the root's daily entry for user 0.
		Assert.Contains("\"daily\":{\"" + key + "\":{\"users\":{\"0\":" + result + "}", host.Database);
		Assert.Contains("\"crowns\":\"1\"", host.Database);
		host.Send("call UI.ShowMenu 5");
		Assert.Equal("Solved", host.Text("SolvedText"));
		// A slower replay keeps the first result and counts no second crown.
		WinDaily(host, "wait 5");
		Assert.Contains(result, host.Database);
		Assert.Contains("\"crowns\":\"1\"", host.Database);
	}
}
