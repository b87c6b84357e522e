using Xunit;

// The start: the scene, its first deal and the coins.
public class StartTests
{
	[Fact]
	public void StartOpensOnTheGameWithADealAndTheFirstCoins()
	{
		using Host host = Host.Offline();
		var board = host.Board();
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, Enumerable.Range(1, 7).Select(i => board["CardsStack" + i].Count));
		// Only each column's top card is open.
		Assert.All(Enumerable.Range(1, 7), i => Assert.Equal(Enumerable.Repeat(false, i - 1).Append(true), board["CardsStack" + i].Select(c => c.open)));
		Assert.Equal(24, board["ClosedStack"].Count(c => !c.open));
		Assert.Equal(52, board.Values.SelectMany(s => s).Select(c => c.name).Distinct().Count());
		Assert.Equal("450", host.Text("Coins"));
	}
}
