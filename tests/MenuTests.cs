/*
 * Drives an offline Host with scripted commands (call, click, key, wait, device) and checks label
 * texts, object positions, board contents and which menus are on screen. Position reads the
 * coordinates from the first line the Host reports for an object. The settings test disposes its
 * Host and opens a second one on the same Folder, so what the second one shows is what the first
 * one saved.
 */
using Xunit;

// Settings, orientation, the tutorial, info pages, menus and coins.
public class MenuTests
{
	/// <summary>
	/// Takes the first screen line of the named object and keeps what follows " (". A line such as
	/// "CardsStack1 (300.0, 300.0)" gives "300.0, 300.0)", which is why every expected position
	/// ends with a closing parenthesis.
	/// </summary>
	static string Position(Host host, string name) => host.Screen(name)[0].Split(" (")[1];

	[Fact]
	public void SettingsChangeTheirLabelsAndTheNextDealAndAreLoadedAtTheNextStart()
	{
		using Host host = Host.Offline();
		// The expected labels on the next line list hand mode, draw 3 and Vegas mode in that
		// order, which is not the order of these calls.
		host.Send("call UI.ShowMenu 2", "call Settings.SwitchDrawThree", "call Settings.SwitchVegasMode", "call Settings.SwitchHandMode");
		string[] labels = { "Left Hand Mode On", "Draw 3 Off", "Vegas Mode Off" };
		// Select(host.Text) reads each label by object name, and the sequence is compared in
		// order.
		Assert.Equal(labels, new[] { "LeftHandModeText", "DrawThreeText", "VegasModeText" }.Select(host.Text));
		// Left hand mirrors the board, cards included.
		Assert.Equal("300.0, 300.0)", Position(host, "CardsStack1"));
		Assert.Single(host.Board()["CardsStack1"]);
		// With draw 3 off, one click on the closed stack of a new deal opens a single card, so the
		// switched setting reaches the next deal.
		host.Send("call Game.NewGame false", "click ClosedStack");
		Assert.Single(host.Board()["OpenedStack"]);
		// Time attack followed by a saved winning deal and 301 seconds of waiting ends the deal as
		// lost.
		host.Send("call Settings.SwitchTimeAttack", "call Winning.WinningDealSaved", "wait 301");
		Assert.Equal("You lost the game", host.Text("WinningDealText"));
		// Disposing here, before the second Host starts on the same Folder, lets it load what this
		// one wrote.
		host.Dispose();
		using Host again = Host.Offline(host.Folder);
		again.Send("call UI.ShowMenu 2");
		Assert.Equal(labels, new[] { "LeftHandModeText", "DrawThreeText", "VegasModeText" }.Select(again.Text));
		Assert.Equal("300.0, 300.0)", Position(again, "CardsStack1"));
	}

	[Fact]
	public void OrientationCyclesMovesAndResizesTheBoardAndPutsTheCardsBack()
	{
		using Host host = Host.Offline();
		// The wait gives the board time to finish moving before positions are read.
		host.Send("call Game.StartGame 2 false false false", "call Settings.SwitchOrientation", "wait 0.3");
		Assert.Equal("-300.0, 350.0)", Position(host, "CardsStack1"));
		// Closed cards lie 15 apart in portrait and 1.5 times that in landscape.
		Assert.Equal("-180.0, 327.5)", Position(host, "Eight Diamond"));
		// Each switch advances the orientation one step: Landscape, then Autorotation, then
		// Portrait. The menu is reopened after each switch before its label is read.
		host.Send("call UI.ShowMenu 2");
		Assert.Equal("Orientation: Landscape", host.Text("OrientationText"));
		host.Send("call Settings.SwitchOrientation", "call UI.ShowMenu 2");
		Assert.Equal("Orientation: Autorotation", host.Text("OrientationText"));
		// Only under Autorotation does a device turn move the cards; here Eight Diamond lands at
		// -200, 285.
		host.Send("device Portrait", "wait 0.3");
		Assert.Equal("-200.0, 285.0)", Position(host, "Eight Diamond"));
		host.Send("call Settings.SwitchOrientation", "call UI.ShowMenu 2");
		Assert.Equal("Orientation: Portrait", host.Text("OrientationText"));
		// Leaving Autorotation stops the checker, so a turn of the device moves nothing.
		host.Send("device LandscapeLeft", "wait 3.5");
		Assert.Equal("-300.0, 300.0)", Position(host, "CardsStack1"));
		// In left-hand mode an orientation change keeps the stacks mirrored.
		host.Send("call Settings.SwitchHandMode", "call Settings.SwitchOrientation");
		Assert.Equal("500.0, 450.0)", Position(host, "ClosedStack"));
	}

	[Fact]
	public void TheTutorialPlaysItsVideoOverHiddenMenusUntilClosed()
	{
		using Host host = Host.Offline();
		host.Send("call Settings.ShowTutorial");
		var screen = host.Screen();
		Assert.Contains("VideoCamera(Clone) playing  (0.0, 0.0)", screen);
		// Every indented line of the screen names one of only these two objects, in this order, so
		// every other menu is hidden while the video plays.
		Assert.Equal(new[] { "CloseVideoButton", "AutoPopUp" }, screen.Where(l => l.StartsWith("  ")).Select(l => l.Trim().Split(' ')[0]));
		host.Send("call Settings.CloseTutorialVideo");
		screen = host.Screen();
		Assert.DoesNotContain(screen, l => l.Contains("VideoCamera") || l.Contains("CloseVideoButton"));
		Assert.Contains("  Game (0.0, 0.0)", screen);
	}

	[Fact]
	public void InfoShowsEachPageAndHandsLinksToTheBrowser()
	{
		using Host host = Host.Offline();
		host.Send("call Info.OpenInfo 0");
		Assert.StartsWith("Solitaire uses a standard 52 card deck", host.Text("FullInfoText"));
		host.Send("call Info.OpenInfo 1");
		Assert.StartsWith("Lots of new Backgrounds", host.Text("FullInfoText"));
		// The link and mail calls leave the page text as it is. Their browser requests are the
		// first two lines of the InfoPage screen.
		host.Send("call Info.OpenInfo 2", "call Info.OpenLink 1", "call Info.SendMail");
		var screen = host.Screen("InfoPage");
		Assert.StartsWith("How Do I Start A New Game?", host.Text("FullInfoText"));
		Assert.Equal(new[] { "Application.OpenURL about:blank", "Application.OpenURL mailto:contact@cardgame.example?subject=Classic Solitaire" }, screen.Take(2));
	}

	[Fact]
	public void MenusOpenGoBackWithEscapeAndTheGameQuits()
	{
		using Host host = Host.Offline();
		// Menu 5 is left out because offline it falls back to Main with a popup.
		foreach (int menu in new[] { 0, 1, 2, 3, 4, 6, 7, 8, 9, 10, 11, 12 })
		{
			host.Send("call UI.ShowMenu " + menu);
			// Indexing Enum.GetNames by the menu number assumes the UI.Menu values run 0, 1, 2 and
			// so on without gaps.
			Assert.Contains(host.Screen("Canvas"), l => l.StartsWith("  " + Enum.GetNames(typeof(UI.Menu))[menu] + " "));
		}
		host.Send("call UI.ShowMenu 8");
		Assert.Equal("450", host.Text("Coins"));
		// Counts only lines indented exactly two spaces, the direct children of Canvas, and names
		// each one by its first word.
		string Menus() => string.Join(",", host.Screen("Canvas").Where(l => l.StartsWith("  ") && !l.StartsWith("   ")).Select(l => l.Trim().Split(' ')[0]));
		// Escape from menu 9 returns to Main. A second Escape leaves only the game, and Escape
		// from menu 6 also goes back to the game.
		host.Send("call UI.ShowMenu 9", "key Escape");
		Assert.Equal("Main,Game,AutoPopUp", Menus());
		host.Send("key Escape");
		Assert.Equal("Game,AutoPopUp", Menus());
		host.Send("call UI.ShowMenu 6", "key Escape");
		Assert.Equal("Game,AutoPopUp", Menus());
		host.Send("call UI.ShowAutoPopUp", "wait 0.5");
		// Shown, the pop-up rests at y -450. After hiding it rests at -700.
		Assert.Equal("0.0, -450.0)", Position(host, "AutoPopUp"));
		// A second hide while the first one slides is ignored.
		host.Send("call UI.HideAutoPopUp", "call UI.HideAutoPopUp", "wait 1");
		Assert.Equal("0.0, -700.0)", Position(host, "AutoPopUp"));
		host.Send("call UI.CloseGame");
		// After CloseGame the Host can no longer report a screen, so Screen throws.
		Assert.Throws<Exception>(() => host.Screen());
	}
}
