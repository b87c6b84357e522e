/*
 * Builds the 52-card deal in Game.Instance.deck and decides whether a card may be placed on a
 * pile. Every generator first calls ClearGame to destroy card objects, stop timers and empty all
 * piles, then fills the deck list in order and finishes with CheckDeck, which logs duplicate
 * cards. Cards are CardSerialized pairs of number 0–12 and suit 0–3. The winnable generators start
 * from four suit piles and always take a pile's last card, so each suit is drawn from its highest
 * number down, and they place cards into capacity-limited DeckSerialized piles before joining them
 * into the deck.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameLogic : MonoBehaviour
{
	public static GameLogic Instance { get; private set; }

	/// <summary>
	/// Set by GameData.LoadGameData from the saved seed or a new random one.
	/// </summary>
	public int gameSeed = 0;

	void Awake()
	{
		if (!Instance)
		{
			Instance = this;
		}
		else
		{
			Technical.SingletonCloneCreated(this);
		}
	}

	/// <summary>
	/// Card.cards slots are nulled after destruction so later passes over the array skip them.
	/// </summary>
	public void ClearGame()
	{
		ClosedStack.Instance.cardsReturnedCounter = 0;
		Game.Steps = 0;
		Game.Instance.GameTime = 0;

		for (int i = 0; i < Card.cards.Length; i++)
		{
			if (Card.cards[i])
			{
				Destroy(Card.cards[i].gameObject);
				Card.cards[i] = null;
			}
		}

		Game.Instance.deck = null;

		if (CoroutinesManager.Instance.gameTimer != null)
		{
			CoroutinesManager.Instance.StopCoroutine(CoroutinesManager.Instance.gameTimer);
			CoroutinesManager.Instance.gameTimer = null;
		}

		if (CoroutinesManager.Instance.hintTimer != null)
		{
			CoroutinesManager.Instance.StopCoroutine(CoroutinesManager.Instance.hintTimer);
		}

		foreach (var stack in CardsStack.Instance)
		{
			stack.cards.Clear();
		}
		foreach (var stack in FinalStack.Instance)
		{
			stack.cards.Clear();
		}

		OpenedStack.Instance.cards.Clear();
		ClosedStack.Instance.cards.Clear();
	}

	#region GenerateDecks

	/// <summary>
	/// Seeded System.Random, so the same seed yields the same deal. The pair (i % 13, i % 4) is
	/// distinct for all 52 values of i because 13 and 4 share no factor, so every card appears once
	/// before the shuffle.
	/// </summary>
	public void GenerateDeckRandom(int randomSeed)
	{
		ClearGame();

		Game.Instance.deck = new DeckSerialized();
		System.Random rand = new System.Random(randomSeed);

		for (int i = 0; i < 52; i++)
		{
			Game.Instance.deck.cardsSerialized.Add(new CardSerialized(i % 13, i % 4));
		}

		for (int i = 0; i < 52; i++)
		{
			int second = rand.Next(0, 52);
			// Fields are swapped instead of list entries, so each CardSerialized object keeps its
			// position and only its contents move.
			Swap(ref Game.Instance.deck[i].number, ref Game.Instance.deck[second].number);
			Swap(ref Game.Instance.deck[i].suit, ref Game.Instance.deck[second].suit);
		}

		CheckDeck();
	}

	/// <summary>
	/// Deals the 52 cards at random into eight capacity-limited piles, then concatenates the piles
	/// in index order.
	/// </summary>
	public void GenerateDeckWin(int randomSeed, int _complexity)
	{
		ClearGame();

		Game.Instance.deck = new DeckSerialized();
		System.Random rand = new System.Random(randomSeed);

		DeckSerialized[] decks = new DeckSerialized[4];
		for (int i = 0; i < 4; i++)
		{
			decks[i] = new DeckSerialized();
		}

		DeckSerialized[] stacks = new DeckSerialized[8];
		for (int i = 0; i < 8; i++)
		{
			stacks[i] = new DeckSerialized();
		}

		for (int i = 0; i < 52; i++)
		{
			decks[i / 13].cardsSerialized.Add(new CardSerialized(i % 13, i / 13));
		}

		// Capacities are 24 for pile 0 and i for piles 1–7; 24 + 1 + 2 + … + 7 = 52, so every
		// drawn card finds a pile with room.
		for (int i = 0; i < 8; i++)
		{
			if (i == 0)
			{
				stacks[i].capacity = 24;
			}
			else
			{
				stacks[i].capacity = i;
			}
		}

		int nonEmptyDecksAmount = 4;
		int enabledStacksAmount = 8;
		for (int i = 0; i < 52; i++)
		{
			CardSerialized temp = null;
			// The result is an index among piles that still have cards. For example, if piles 0 and
			// 2 are empty, card=1 selects pile 3.
			var card = rand.Next(nonEmptyDecksAmount);
			for (int j = 0; j < 4; j++)
			{
				if (decks[j].IsHasCards)
				{
					if (card == 0)
					{
						temp = decks[j].LastCardSerialized;
						decks[j].RemoveLastCard();
						if (!decks[j].IsHasCards)
						{
							nonEmptyDecksAmount -= 1;
						}
						break;
					}
					else
					{
						card -= 1;
					}
				}
			}

			// Same index-among-eligible scheme as for the suit piles, counting only piles with
			// room; pile 1 (capacity 1) drops out after its first card.
			var stack = rand.Next(enabledStacksAmount);

			for (int j = 0; j < 8; j++)
			{
				if (stacks[j].IsEnabled)
				{
					if (stack == 0)
					{
						stacks[j].cardsSerialized.Add(temp);
						if (!stacks[j].IsEnabled)
						{
							enabledStacksAmount -= 1;
						}
						break;
					}
					else
					{
						stack -= 1;
					}
				}
			}
		}

		// Deck order is pile 0's 24 cards first, then piles 1 to 7.
		for (int i = 0; i < 8; i++)
		{
			for (int j = 0; j < stacks[i].cardsSerialized.Count; j++)
			{
				Game.Instance.deck.cardsSerialized.Add(stacks[i].cardsSerialized[j]);
			}
		}

		CheckDeck();
	}

	/// <summary>
	/// The first 28 cards drawn from the suit piles go straight into the deck; the other 24 form a
	/// stock that is shuffled and appended, and MixFinalDeck then swaps cards between the two
	/// halves.
	/// </summary>
	public void GenerateDeckWinEasy(int randomSeed, int _complexity)
	{
		ClearGame();

		Game.Instance.deck = new DeckSerialized();
		System.Random rand = new System.Random(randomSeed);

		DeckSerialized[] decks = new DeckSerialized[4];
		DeckSerialized stock = new DeckSerialized();

		for (int i = 0; i < 4; i++)
		{
			decks[i] = new DeckSerialized();
		}

		for (int i = 0; i < 52; i++)
		{
			decks[i / 13].cardsSerialized.Add(new CardSerialized(i % 13, i / 13));
		}

		int nonEmptyDecksAmount = 4;
		int enabledStacksAmount = 8;
		for (int i = 0; i < 52; i++)
		{
			CardSerialized temp = null;
			var card = rand.Next(nonEmptyDecksAmount);
			for (int j = 0; j < 4; j++)
			{
				if (decks[j].IsHasCards)
				{
					if (card == 0)
					{
						temp = decks[j].LastCardSerialized;
						decks[j].RemoveLastCard();
						if (!decks[j].IsHasCards)
						{
							nonEmptyDecksAmount -= 1;
						}
						break;
					}
					else
					{
						card -= 1;
					}
				}
			}

			var stack = rand.Next(enabledStacksAmount);

			if (i < 28)
			{
				Game.Instance.deck.cardsSerialized.Add(temp);
			}
			else
			{
				stock.cardsSerialized.Add(temp);
			}
		}
		// Each of the 24 stock positions is swapped with a random position 0–23 from rand.
		for (int i = 0; i < 24; i++)
		{
			Technical.SwapInList(stock.cardsSerialized, i, rand.Next(24));
		}
		for (int j = 0; j < 24; j++)
		{
			Game.Instance.deck.cardsSerialized.Add(stock[j]);
		}

		MixFinalDeck(_complexity, rand);

		CheckDeck();
	}

	/// <summary>
	/// Phase one draws only from suit piles holding more than 7 cards, so it removes numbers 7–12
	/// of every suit (4 × 6 = 24 cards) for pile 0, leaving numbers 0–6 of each suit. Phase two
	/// deals those 28 cards into piles 1–7. The deck is piles 7 down to 1, then pile 0.
	/// </summary>
	public void GenerateDeckWinDraw3HardVersion(int randomSeed, int _complexity)
	{
		ClearGame();

		Game.Instance.deck = new DeckSerialized();
		System.Random rand = new System.Random(randomSeed);

		DeckSerialized[] decks = new DeckSerialized[4];
		for (int i = 0; i < 4; i++)
		{
			decks[i] = new DeckSerialized();
		}

		DeckSerialized[] stacks = new DeckSerialized[8];
		for (int i = 0; i < 8; i++)
		{
			stacks[i] = new DeckSerialized();
		}

		for (int i = 0; i < 52; i++)
		{
			decks[i / 13].cardsSerialized.Add(new CardSerialized(i % 13, i / 13));
		}

		for (int i = 0; i < 8; i++)
		{
			if (i == 0)
			{
				stacks[i].capacity = 24;
			}
			else
			{
				stacks[i].capacity = i;
			}
		}

		int nonEmptyDecksAmount = 4;
		// Seven because phase two skips pile 0 and fills only piles 1–7.
		int enabledStacksAmount = 7;
		DeckSerialized tempStack = new DeckSerialized();
		for (int i = 28; i < 52; i++)
		{
			CardSerialized temp = null;
			var card = rand.Next(nonEmptyDecksAmount);
			for (int j = 0; j < 4; j++)
			{
				if (decks[j].cardsSerialized.Count > 7)
				{
					if (card == 0)
					{
						temp = decks[j].LastCardSerialized;
						decks[j].RemoveLastCard();
						// A suit pile down to 7 cards no longer counts as eligible for phase one.
						if (decks[j].cardsSerialized.Count == 7)
						{
							nonEmptyDecksAmount -= 1;
						}
						break;
					}
					else
					{
						card -= 1;
					}
				}
			}
			tempStack.cardsSerialized.Add(temp);
		}

		// The list holds each index 0–23 exactly once, and swapping entries below keeps it a
		// permutation, so every stock card is used once.
		var tempStackPositions = new List<int>()
			{
				 7,  13,  12,  6,  17,  16,  5,  11,  19,  4,  21,  10,  3,  15,  20,  2,  9,  18,  1,  14,   8,  0,  22,  23
			};
		// The swaps use UnityEngine.Random rather than rand, so this order does not follow
		// randomSeed.
		for (int i = 0; i < tempStackPositions.Count; i++)
		{
			var randomIndex = UnityEngine.Random.Range(0, tempStackPositions.Count);
			var position = tempStackPositions[i];
			tempStackPositions[i] = tempStackPositions[randomIndex];
			tempStackPositions[randomIndex] = position;
		}

		foreach (var i in tempStackPositions)
		{
			stacks[0].cardsSerialized.Add(tempStack.cardsSerialized[i]);
		}

		// Reset to 4 because each suit pile again has 7 cards for phase two.
		nonEmptyDecksAmount = 4;
		for (int i = 0; i < 28; i++)
		{
			CardSerialized temp = null;
			var card = rand.Next(nonEmptyDecksAmount);
			for (int j = 0; j < 4; j++)
			{
				if (decks[j].IsHasCards)
				{
					if (card == 0)
					{
						temp = decks[j].LastCardSerialized;
						decks[j].RemoveLastCard();
						if (!decks[j].IsHasCards)
						{
							nonEmptyDecksAmount -= 1;
						}
						break;
					}
					else
					{
						card -= 1;
					}
				}
			}

			var stack = rand.Next(enabledStacksAmount);

			for (int j = 1; j < 8; j++)
			{
				if (stacks[j].IsEnabled)
				{
					if (stack == 0)
					{
						stacks[j].cardsSerialized.Add(temp);
						if (!stacks[j].IsEnabled)
						{
							enabledStacksAmount -= 1;
						}
						break;
					}
					else
					{
						stack -= 1;
					}
				}
			}
		}

		for (int i = 7; i > 0; i--)
		{
			for (int j = 0; j < stacks[i].cardsSerialized.Count; j++)
			{
				Game.Instance.deck.cardsSerialized.Add(stacks[i].cardsSerialized[j]);
			}
		}

		for (int j = 0; j < stacks[0].cardsSerialized.Count; j++)
		{
			Game.Instance.deck.cardsSerialized.Add(stacks[0].cardsSerialized[j]);
		}

		MixFinalDeck(_complexity, rand);

		CheckDeck();
	}

	/// <summary>
	/// Complexity of 1 or less leaves the deck unchanged. Otherwise it becomes a percent chance: 30
	/// / 2.6 truncates to 11, so each of positions 0–24 has an 11% chance to swap with a random
	/// position 25–50, then each of 25–50 with a position 0–23; position 51 is never touched.
	/// </summary>
	private void MixFinalDeck(int _complexity, System.Random _rand)
	{
		if (_complexity <= 1)
		{
			return;
		}

		_complexity = (int)(_complexity / 2.6f);
		for (int i = 0; i < 25; i++)
		{
			if (UnityEngine.Random.Range(0, 100) < _complexity)
			{
				int second = _rand.Next(25, 51);
				Swap(ref Game.Instance.deck[i].number, ref Game.Instance.deck[second].number);
				Swap(ref Game.Instance.deck[i].suit, ref Game.Instance.deck[second].suit);
			}
		}
		for (int i = 25; i < 51; i++)
		{
			if (UnityEngine.Random.Range(0, 100) < _complexity)
			{
				int second = _rand.Next(0, 24);
				Swap(ref Game.Instance.deck[i].number, ref Game.Instance.deck[second].number);
				Swap(ref Game.Instance.deck[i].suit, ref Game.Instance.deck[second].suit);
			}
		}
	}


	/// <summary>
	/// Compares all 1326 pairs among the first 52 cards and logs each duplicate; the deck is not
	/// changed, and fewer than 52 cards throws.
	/// </summary>
	private void CheckDeck()
	{
		for (int i = 0; i < 52; i++)
		{
			for (int j = i + 1; j < 52; j++)
			{
				if (Game.Instance.deck[i].number == Game.Instance.deck[j].number &&
					Game.Instance.deck[i].suit == Game.Instance.deck[j].suit)
				{
					Debug.LogError("Error! In the deck 2 copies of card: "
						+ (CardData.Number)Game.Instance.deck[i].number + "   " + (CardData.Suit)Game.Instance.deck[i].suit);
				}
			}
		}
	}
	#endregion

	#region GenerateDecks Structures
	/// <summary>
	/// number and suit are plain ints here; CheckDeck casts them to CardData.Number and
	/// CardData.Suit for logging.
	/// </summary>
	[System.Serializable]
	public class CardSerialized
	{
		public int number;
		public int suit;

		public CardSerialized()
		{
			number = 0;
			suit = 0;
		}
		public CardSerialized(int number, int suit)
		{
			this.number = number;
			this.suit = suit;
		}
	}
	[System.Serializable]
	public class DeckSerialized
	{
		public List<CardSerialized> cardsSerialized = new List<CardSerialized>();
		/// <summary>
		/// Used only by IsEnabled; the default 0 makes a pile count as full.
		/// </summary>
		public int capacity;
		public bool isOpenedLastCard;

		/// <summary>
		/// Throws ArgumentOutOfRangeException on an empty list, as does FirstCardSerialized.
		/// </summary>
		public CardSerialized LastCardSerialized
		{
			get
			{
				return cardsSerialized[cardsSerialized.Count - 1];
			}
		}
		public CardSerialized FirstCardSerialized
		{
			get
			{
				return cardsSerialized[0];
			}
		}
		public bool IsEnabled
		{
			get
			{
				return cardsSerialized.Count < capacity;
			}
		}
		public bool IsHasCards
		{
			get
			{
				return cardsSerialized.Count != 0;
			}
		}

		public CardSerialized this[int id]
		{
			get
			{
				return cardsSerialized[id];
			}
			set
			{
				cardsSerialized[id] = value;
			}
		}

		public void RemoveFirstCard()
		{
			cardsSerialized.RemoveAt(0);
		}
		public void RemoveLastCard()
		{
			cardsSerialized.RemoveAt(cardsSerialized.Count - 1);
		}
	}

	#endregion

	#region CorrectSteps
	/// <summary>
	/// Exact type checks, so a stack of any other type, including OpenedStack, always rejects.
	/// Piles of type CardsStack take a King when empty, else a card of the other color one number
	/// lower; FinalStack takes an Ace when empty, else the same suit one number higher.
	/// </summary>
	public static bool IsCorrectStep(Card card, CardsStack targetStack)
	{
		if (targetStack.GetType() == typeof(CardsStack))
		{
			if (targetStack.cards.Count == 0)
			{
				if (card.cardData.number == CardData.Number.King)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				// Example: on a red card numbered 7, a black card numbered 6 is accepted and a red
				// 6 is refused.
				if (targetStack.cards[targetStack.cards.Count - 1].color != card.color
					&& (int)targetStack.cards[targetStack.cards.Count - 1].cardData.number == (int)card.cardData.number + 1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		else if (targetStack.GetType() == typeof(FinalStack))
		{
			if (targetStack.cards.Count == 0)
			{
				if (card.cardData.number == CardData.Number.Ace)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				if (targetStack.cards[targetStack.cards.Count - 1].cardData.suit == card.cardData.suit
					&& (int)targetStack.cards[targetStack.cards.Count - 1].cardData.number == (int)card.cardData.number - 1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		return false;
	}
	#endregion

	#region Technical
	private void Swap(ref int value1, ref int value2)
	{
		int temp = value1;
		value1 = value2;
		value2 = temp;
	}
	#endregion
}
