/*
 * Checks the shop against fresh and prepared player folders: what the start downloads, the cost
 * labels, the selection shadow, coin charges, and how chosen backgrounds and card backs are
 * applied and reloaded. SetShopType chooses the catalogue, 0 for backgrounds and 1 for card backs,
 * before menu 4 opens it. Tiles are clicked by name with "@n". Costs reads the price labels, where
 * an owned item shows no price.
 */
using Xunit;

// The shop: start-up downloads, browsing, choosing, buying and applying backgrounds and card backs.
public class ShopTests
{
	const string Element = "ShopElement(Clone)";

	/// <summary>
	/// Keeps the first quoted text of each Cost line, or "" when the line has none.
	/// </summary>
	static List<string> Costs(Host host) => host.Screen("Elements").Where(l => l.Contains("Cost")).Select(l => l.Contains('"') ? l.Split('"')[1] : "").ToList();

	[Fact]
	public void TheStartDownloadsTheIndexesMiniaturesAndBacks()
	{
		using Host host = Host.Offline();
		host.Screen();
		host.Dispose();
		string player = Path.Combine(host.Folder, "player");
		// The start saves exactly the two index files, three miniatures and three backs, but no
		// full-size background.
		Assert.Equal(new[] { "Backgrounds", "Backs" }, Directory.GetFiles(Path.Combine(player, "Data")).Select(Path.GetFileName).Order());
		Assert.Equal(3, Directory.GetFiles(Path.Combine(player, "Backgrounds", "Miniatures")).Length);
		Assert.Equal(3, Directory.GetFiles(Path.Combine(player, "Backs")).Length);
		Assert.Empty(Directory.GetFiles(Path.Combine(player, "Backgrounds")));
	}

	[Fact]
	public void TheShopShowsEachItemsCostAndPurchasedOnesWithout()
	{
		string folder = Directory.CreateTempSubdirectory("klondike").FullName;
		// Background index 2 is owned, so the third tile shows no price.
		File.WriteAllText(Path.Combine(folder, "database.json"), "{\"users\":{\"0\":{\"purchases\":{\"backgrounds\":[2]}}}}");
		Directory.CreateDirectory(Path.Combine(folder, "player"));
		File.WriteAllText(Path.Combine(folder, "player", "PlayerId.txt"), "0");
		using Host host = new Host(folder);
		host.Send("call Shop.SetShopType 0", "call UI.ShowMenu 4");
		Assert.Equal("Backgrounds", host.Text("Title"));
		Assert.Equal(new[] { "0", "200", "" }, Costs(host));
		// Splitting "  ShopElement(Clone) (100.0, 0.0)" on '(' and ',' leaves the x value at index
		// 2, so the tiles lie 200 apart.
		Assert.Equal(new[] { "100.0", "300.0", "500.0" }, host.Screen("Elements").Where(l => l.StartsWith("  " + Element)).Select(l => l.Split('(', ',')[2]));
		host.Send("call Shop.SetShopType 1", "call UI.ShowMenu 4");
		Assert.Equal("Cards' Backgrounds", host.Text("Title"));
		Assert.Equal(new[] { "0", "150", "500" }, Costs(host));
	}

	[Fact]
	public void BuyingChargesOnceAppliesTheChoiceAndTheNextStartAppliesItAgain()
	{
		using Host host = new Host();
		// The daily bonus raises the coins to 500 first.
		host.Send("call DailyBonus.GetBonus", "call Shop.SetShopType 0", "call UI.ShowMenu 4", "click " + Element + "@2");
		Assert.Contains(host.Screen("Elements"), l => l.Contains("ShopElementShadow"));
		host.Send("call Shop.DoneButton");
		Assert.Equal("[Background_2.png]", host.Screen("Background")[0].Split(' ')[1]);
		// 500 minus the second background's 200 leaves 300.
		Assert.Equal("300", host.Text("Coins"));
		Assert.Contains("\"purchases\":{\"backs\":[],\"backgrounds\":[1]}", host.Database);
		// A purchased item is applied again without a charge.
		host.Send("call UI.ShowMenu 4", "click " + Element + "@2", "call Shop.DoneButton");
		Assert.Equal("300", host.Text("Coins"));
		host.Send("call Shop.SetShopType 1", "call UI.ShowMenu 4", "click " + Element + "@2", "call Shop.DoneButton");
		// The second back costs 150, so 300 drops to 150.
		Assert.Equal("150", host.Text("Coins"));
		Assert.All(host.Screen("Board").Where(l => l.Contains("Back [")), l => Assert.Contains("[Back_2.png]", l));
		host.Dispose();
		using Host again = new Host(host.Folder);
		Assert.Equal("[Background_2.png]", again.Screen("Background")[0].Split(' ')[1]);
		Assert.All(again.Screen("Board").Where(l => l.Contains("Back [")), l => Assert.Contains("[Back_2.png]", l));
		again.Send("call Shop.SetShopType 0", "call UI.ShowMenu 4");
		// With the second background owned, its price is empty, and the third shows its own price
		// of 600.
		Assert.Equal(new[] { "0", "", "600" }, Costs(again));
	}

	[Fact]
	public void TooFewCoinsBuyNothingAndNothingChosenReturnsToTheGame()
	{
		using Host host = new Host();
		// The third background costs 600, more than the 500 held, so nothing is charged and the
		// shop stays open.
		host.Send("call DailyBonus.GetBonus", "call Shop.SetShopType 0", "call UI.ShowMenu 4", "click " + Element + "@3", "call Shop.DoneButton");
		Assert.Equal("500", host.Text("Coins"));
		Assert.Equal("Backgrounds", host.Text("Title"));
		// A second Done with nothing chosen returns to the game and leaves the default background.
		host.Send("call Shop.DoneButton");
		Assert.Equal("Background (0.0, 0.0)", host.Screen("Background")[0]);
	}

	[Fact]
	public void OfflineAnItemNotOnTheDeviceCantBeChosen()
	{
		using Host host = Host.Offline();
		// Offline, an item whose full image was not downloaded at start can't be chosen. A message
		// appears and no tile is shadowed.
		host.Send("call Shop.SetShopType 0", "call UI.ShowMenu 4", "click " + Element + "@2");
		Assert.Equal("Please, connect to the Internet...", host.Text("Message"));
		Assert.DoesNotContain(host.Screen("Elements"), l => l.Contains("ShopElementShadow"));
	}
}
