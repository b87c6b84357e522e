/*
 * Each test starts a fresh offline Host, which runs the game in its own process and folder, and
 * drives it with call, click, drag, set and wait commands. It then checks what comes back: the
 * parsed board, on-screen texts, or files saved in that folder. Settings commands toggle, so each
 * test begins from the defaults of a new folder, which the stock tests show to be draw three with
 * Vegas. Two tests start a second host on the first one's folder to check what was saved.
 */
using Xunit;

// Playing a deal: the deal, the stock, moves, the double tap, the win, time attack and the winning-deal screen.
public class GameTests
{
	/// <summary>
	/// Drops the open flag, so deals are compared by card order alone.
	/// </summary>
	static List<string> Names(List<(string name, bool open)> stack) => stack.Select(c => c.name).ToList();

	/// <summary>
	/// The step count is read from the loss pop-up, so calling this changes the screen; its one
	/// caller reads it last.
	/// </summary>
	static string Steps(Host host)
	{
		host.Send("call UI.ShowLossPopUp");
		return host.Text("StepsText");
	}

	// Draw 1 without Vegas, and winning deals of complexity 0, which the foundations alone take.
	static void EasyWinningDeals(Host host, int winningDeal = 70)
	{
		// Both Switch calls toggle, so from the defaults this leaves draw 1 with Vegas off; the
		// slider values are then saved for later deals.
		host.Send("call UI.ShowMenu 2", "call Settings.SwitchDrawThree", "call Settings.SwitchVegasMode", "call UI.ShowMenu 6",
			"set WinningSlider " + winningDeal, "set ComplexitySlider 0", "call Winning.WinningDealSaved");
	}

	[Fact]
	public void ASeedDealsTheSameCardsAndTheNextStartDealsTheSavedSeed()
	{
		using Host host = Host.Offline();
		// Column 7 is dealt seven cards, so a chance match between two different deals is
		// unlikely.
		host.Send("call Game.StartGame 99 false false false");
		var dealt = host.Board();
		host.Send("call Game.NewGame false");
		Assert.NotEqual(Names(dealt["CardsStack7"]), Names(host.Board()["CardsStack7"]));
		host.Send("call Game.StartGame 99 false false false");
		Assert.Equal(Names(dealt["CardsStack7"]), Names(host.Board()["CardsStack7"]));
		host.Dispose();
		// 99 is not below the winning-deal share of 70, so the start deals it as a random deal again.
		using Host again = Host.Offline(host.Folder);
		Assert.Equal(Names(dealt["ClosedStack"]), Names(again.Board()["ClosedStack"]));
	}

	[Fact]
	public void TheStockTurnsThreeAndInVegasTurnsBackTwice()
	{
		using Host host = Host.Offline();
		host.Send("click ClosedStack");
		var waste = host.Board()["OpenedStack"];
		Assert.All(waste, c => Assert.True(c.open));
		// The waste fans out its last three cards.
		var screen = host.Screen("Board");
		Assert.Equal(new[] { "(200.0, 500.0)", "(230.0, 500.0)", "(260.0, 500.0)" },
			waste.Select(c => screen.First(l => l.StartsWith("  " + c.name + " (")).Substring(c.name.Length + 3)));
		// The first tap and these eight turn all 24 cards in threes; the ninth tap in all turns
		// the waste back, leaving 24 in the stock.
		host.Send(Enumerable.Repeat("click ClosedStack", 8).ToArray());
		Assert.Equal(24, host.Board()["ClosedStack"].Count);
		// The second turn back is the last.
		host.Send(Enumerable.Repeat("click ClosedStack", 18).ToArray());
		var board = host.Board();
		Assert.Empty(board["ClosedStack"]);
		Assert.Equal(24, board["OpenedStack"].Count);
	}

	[Fact]
	public void InDrawOneTheStockTurnsOneAndVegasNeverTurnsBack()
	{
		using Host host = Host.Offline();
		host.Send("call UI.ShowMenu 2", "call Settings.SwitchDrawThree", "call Game.NewGame false", "click ClosedStack");
		Assert.Single(host.Board()["OpenedStack"]);
		// After the first tap, 23 taps empty the stock; Vegas is still on from the defaults, so
		// the 24th tap leaves all 24 cards in the waste.
		host.Send(Enumerable.Repeat("click ClosedStack", 24).ToArray());
		Assert.Equal(24, host.Board()["OpenedStack"].Count);
		host.Send("call UI.ShowMenu 2", "call Settings.SwitchVegasMode", "call Game.NewGame false");
		// With Vegas now off, 24 taps empty the stock and the 25th turns it back face down.
		host.Send(Enumerable.Repeat("click ClosedStack", 25).ToArray());
		var board = host.Board();
		Assert.Equal(24, board["ClosedStack"].Count);
		Assert.All(board["ClosedStack"], c => Assert.False(c.open));
	}

	[Fact]
	public void DragsMoveLegalCardsAndRunsAndSendTheOthersBack()
	{
		using Host host = Host.Offline();
		host.Send("call Game.StartGame 388 false false false");
		var before = host.Screen("Board").Order();
		host.Send("drag \"Jack Diamond\" \"Queen Heart\"", "drag \"Six Club\" \"Ten Diamond\"");
		// Called for its short wait, so the refused cards have slid back before the screen is
		// compared.
		host.Board();
		// Same colour, and a wrong rank: both slide back to where they were.
		Assert.Equal(before, host.Screen("Board").Order());
		// Eight Heart goes on Nine Spade, then the two move as a run onto Ten Diamond; the Six
		// Spade is refused by the empty column.
		host.Send("drag \"Eight Heart\" \"Nine Spade\"", "drag \"Nine Spade\" \"Ten Diamond\"", "drag \"Six Spade\" CardsStack1");
		var board = host.Board();
		Assert.Equal(new[] { "Ten Diamond", "Nine Spade", "Eight Heart" }, Names(board["CardsStack6"]).TakeLast(3));
		Assert.Empty(board["CardsStack1"]);
		// The card left behind turns up; a card other than a King can't go on an empty column.
		Assert.True(board["CardsStack5"][^1].open);
		Assert.Equal("Six Spade", board["CardsStack7"][^1].name);
		// Only the two accepted moves count as steps; the three refused drags add none.
		Assert.Equal("2", Steps(host));
	}

	[Fact]
	public void ADoubleTapSendsACardToTheFoundationThatTakesIt()
	{
		using Host host = Host.Offline();
		// A click count of 2 is a double tap; Two Diamond stays put because no Ace of Diamonds is
		// on a foundation.
		host.Send("call Game.StartGame 113 false false false", "click \"Ace Club\" 2", "click \"Two Club\" 2", "click \"Two Diamond\" 2");
		var board = host.Board();
		Assert.Equal(new[] { "Ace Club", "Two Club" }, Names(board["FinalStack1"]));
		Assert.Equal("Two Diamond", board["CardsStack1"][^1].name);
		Assert.True(board["CardsStack5"][^1].open);
	}

	[Fact]
	public void KingsFillEmptyColumnsAndAcesEmptyFoundations()
	{
		using Host host = Host.Offline();
		// Nine Spade is refused by both the empty foundation and the empty column, so it ends
		// where it was dealt.
		host.Send("call Game.StartGame 197 false false false", "drag \"Nine Spade\" FinalStack2", "drag \"Ace Spade\" FinalStack2",
			"drag \"Nine Spade\" CardsStack1", "drag \"King Diamond\" CardsStack1");
		var board = host.Board();
		Assert.Equal(new[] { "Ace Spade" }, Names(board["FinalStack2"]));
		Assert.Equal(new[] { "King Diamond" }, Names(board["CardsStack1"]));
		Assert.Equal("Nine Spade", board["CardsStack4"][^1].name);
	}

	[Fact]
	public void AWinShowsTheAnimationThenTheScoreAndSavesStatisticsAndTrophies()
	{
		using Host host = Host.Offline();
		EasyWinningDeals(host);
		host.Send("call Game.StartGame 12345 true false false");
		host.PlayToFoundations();
		// The screen is blocked while the animation plays.
		Assert.Equal(new[] { "FinishPopUp", "Rocket1", "Rocket2", "Rocket3" }, host.Screen("FinishPopUp").Select(l => l.Trim().Split(' ')[0]));
		// After the animation the score is 200 less the steps: 60 steps give a score of 140.
		host.Send("wait 15");
		string steps = host.Text("StepsText");
		Assert.Equal((200 - int.Parse(steps)).ToString(), host.Text("ScoreText"));
		Assert.Equal("You Solved For Winning Deal 70%", host.Text("WinningDealText"));
		Assert.Contains(host.Screen("FinishPopUp"), l => l.Contains("Rocket") && l.Contains("playing"));
		host.Send("call UI.ShowMenu 12");
		// Menu 12 shows one win, no loss, and this game's score and steps as the bests.
		Assert.Equal(new[] { "1", "0", (200 - int.Parse(steps)).ToString(), steps },
			new[] { "WonText", "LostText", "ScoreBestText", "StepsBestText" }.Select(host.Text));
		Assert.Equal(steps, host.Param("TrophySteps"));
	}

	[Fact]
	public void ATimeAttackGameNotWonInTimeIsLost()
	{
		using Host host = Host.Offline();
		// No end after 299 seconds but a loss by 301, so the time limit lies between them.
		host.Send("call Game.NewGame true", "wait 299");
		Assert.DoesNotContain(host.Screen(), l => l.Contains("FinishPopUp"));
		host.Send("wait 2");
		Assert.Equal("You lost the game", host.Text("WinningDealText"));
		Assert.Contains("playing GameLost", host.Screen("Managers")[0]);
		host.Send("call UI.ShowMenu 12");
		Assert.Equal("1", host.Text("LostText"));
	}

	[Fact]
	public void TheWinningDealScreenSavesItsSlidersAndDealsSuchADeal()
	{
		using Host host = Host.Offline();
		host.Send("call UI.ShowMenu 6");
		Assert.Equal(new[] { "70", "30" }, new[] { "WinningText", "ComplexityText" }.Select(host.Text));
		host.Send("set WinningSlider 55");
		Assert.Equal("55", host.Text("WinningText"));
		EasyWinningDeals(host, 100);
		// Every seed gives a winning deal now: its stock holds the lowest cards of each suit.
		var board = host.Board();
		// For each stock card, every tableau card of its suit must outrank it: a Three Heart in
		// the stock (rank 2) needs every heart in the columns to be a Four or higher.
		Assert.All(board["ClosedStack"], stock => Assert.All(board.Where(s => s.Key.StartsWith("CardsStack")).SelectMany(s => s.Value)
			.Where(c => c.name.Split(' ')[1] == stock.name.Split(' ')[1]), c => Assert.True(Host.Rank(c.name) > Host.Rank(stock.name))));
		host.Dispose();
		using Host again = Host.Offline(host.Folder);
		again.Send("call UI.ShowMenu 6");
		Assert.Equal(new[] { "100", "0" }, new[] { "WinningText", "ComplexityText" }.Select(again.Text));
	}

	[Fact]
	public void TheDrawThreeWinningDealKeepsAceToSevenOnTheTableau()
	{
		using Host host = Host.Offline();
		host.Send("call UI.ShowMenu 6", "set ComplexitySlider 0", "call Winning.WinningDealSaved", "call Game.StartGame 3 true false false");
		var board = host.Board();
		// Ranks 7 to 12 are Eight to King, six per suit, so a 24-card stock holding six hearts
		// holds all of them, and the columns hold Ace to Seven of each suit.
		Assert.All(board["ClosedStack"], c => Assert.InRange(Host.Rank(c.name), 7, 12));
		Assert.Equal(6, board["ClosedStack"].Count(c => c.name.EndsWith("Heart")));
		Assert.Equal(52, board.Values.SelectMany(s => s).Select(c => c.name).Distinct().Count());
	}
}
