// A card's face and its place in its stack.
[System.Serializable]
public class CardData
{
	public enum Number { Ace, Two, Three, Four, Five, Six, Seven, Eight, Nine, Ten, Jack, Queen, King }
	public enum Suit { Club, Diamond, Heart, Spade }

	public Number number;
	public Suit suit;
	public int idInStack;
	public bool isOpened;
}
