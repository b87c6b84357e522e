/*
 * Singleton that deals a solitaire game from a seed, times it and decides when it ends. StartGame
 * stops the running timers, copies the draw-three and Vegas choices from Settings, has GameLogic
 * build the deck, deals it, and starts GameTimer and, in time attack, TimeAttackTimer on
 * CoroutinesManager. The static state is PreStart until the first deal, Playing after each deal,
 * and Finished once time attack runs out or CheckWin finds every foundation full.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Deals a game, times it and ends it on a win or a lost time attack.
public class Game : MonoBehaviour
{
	public static Game Instance { get; private set; }
	public enum State { PreStart, Playing, Finished }
	public static State state;
	public static int Steps;
	public static bool isTimeAttack;

	public GameObject cardPrefab;
	public Image background;
	// Seconds played.
	public float GameTime;
	public GameLogic.DeckSerialized deck;
	// Taken from Settings at each deal.
	public bool isDrawThreeGame;
	public bool IsVegasModeGame;
	private bool isDailyChallenge;
	private bool _isLeftHandMode;

	/// <summary>
	/// Setting it also rewrites the label in Settings and saves the choice, so Settings.Instance
	/// must already exist.
	/// </summary>
	public bool IsLeftHandMode
	{
		get { return _isLeftHandMode; }
		set
		{
			_isLeftHandMode = value;
			Settings.Instance.isLeftHandModeText.text = "Left Hand Mode " + (_isLeftHandMode ? "On" : "Off");
			Files.SaveParam(Files.Param.IsLeftHandMode, _isLeftHandMode);
		}
	}

	private void Awake()
	{
		if (!Instance)
		{
			Instance = this;
		}
		else
		{
			Technical.SingletonCloneCreated(this);
		}
		state = State.PreStart;
	}

	/// <summary>
	/// GameData is loaded first because DealSeed reads its WinningDeal; the first deal reuses
	/// GameLogic's seed and the static isTimeAttack.
	/// </summary>
	private void Start()
	{
		GameData.LoadGameData();
		CardsAnimationManager.AnimationEnd += UI.Instance.ShowWinPopUp;
		UI.ShowMenu(UI.Menu.Game);
		DealSeed(GameLogic.Instance.gameSeed, isTimeAttack);
		Network.IsInternetConnected();
	}

	/// <summary>
	/// id indexes Resources.backgrounds, whose file must already be on the device.
	/// </summary>
	public static void SetBackground(int id)
	{
		Instance.background.sprite = Technical.LoadSprite(Resources.backgrounds[id].PathLocal);
	}

	public void NewGame(bool isTimeAttack)
	{
		DealSeed(new System.Random().Next(), isTimeAttack);
	}

	// A seed gives a winning deal when seed % 100 is below WinningDeal, so one seed is always the same kind of deal.
	private void DealSeed(int seed, bool isTimeAttack)
	{
		// For example, seed 1234 gives 34, which is a winning deal when WinningDeal is above 34.
		StartGame(seed, seed % 100 < GameData.Instance.WinningDeal, false, isTimeAttack);
	}

	public void StartGame(int seed, bool isWinningDeal, bool isDailyChallenge, bool isTimeAttack)
	{
		// Stopping first keeps the previous game's timers from running alongside the new ones.
		StopTimers();
		this.isDailyChallenge = isDailyChallenge;
		Game.isTimeAttack = isTimeAttack;
		isDrawThreeGame = Settings.Instance.IsDrawThree;
		IsVegasModeGame = Settings.Instance.IsVegasMode;

		if (!isWinningDeal)
		{
			GameLogic.Instance.GenerateDeckRandom(seed);
		}
		else if (isDrawThreeGame)
		{
			GameLogic.Instance.GenerateDeckWinDraw3HardVersion(seed, GameData.Instance.Complexity);
		}
		else
		{
			GameLogic.Instance.GenerateDeckWinEasy(seed, GameData.Instance.Complexity);
		}

		// Deck cards 0-27 make columns 7 down to 1, each bottom card first and the top one open; the rest make the stock.
		int id = 0;
		// Traced: column 6 gets ids 0 to 6 with id 6 open, column 5 gets ids 7 to 12, and column 0
		// gets only id 27; ids 28 to 51 go closed to the stock.
		for (int column = 6; column >= 0; column--)
		{
			for (int i = 0; i <= column; i++)
			{
				DealCard(id++, CardsStack.Instance[column], i == column);
			}
		}
		while (id < 52)
		{
			DealCard(id++, ClosedStack.Instance, false);
		}

		Files.SaveParam(Files.Param.GameSeed, seed);
		state = State.Playing;
		// The enumerators are kept on CoroutinesManager so that StopTimers can later stop these
		// same coroutines.
		CoroutinesManager.Instance.gameTimer = GameTimer();
		CoroutinesManager.Instance.StartCoroutine(CoroutinesManager.Instance.gameTimer);
		if (isTimeAttack)
		{
			CoroutinesManager.Instance.timeAttackTimer = TimeAttackTimer();
			CoroutinesManager.Instance.StartCoroutine(CoroutinesManager.Instance.timeAttackTimer);
		}
	}

	// Creates deck card id on the board, on top of the stack, placed at once.
	private void DealCard(int id, CardsStack stack, bool isOpened)
	{
		// Each card is parented to the container of the column stacks and stored in Card.cards
		// under its deck id.
		Card card = Instantiate(cardPrefab, CardsStack.Instance[0].transform.parent).GetComponent<Card>();
		card.cardData = new CardData
		{
			number = (CardData.Number)deck[id].number,
			suit = (CardData.Suit)deck[id].suit
		};
		card.name = card.cardData.number + " " + card.cardData.suit;
		Card.cards[id] = card;
		card.PutOn(stack);
		card.SetOpened(isOpened);
		card.rect.anchoredPosition = stack.GetCardPositionInStack(card);
	}

	/// <summary>
	/// Adds each frame's deltaTime to GameTime until StopTimers stops it.
	/// </summary>
	private IEnumerator GameTimer()
	{
		while (true)
		{
			yield return null;
			GameTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Reached only if no new deal or win stops it first.
	/// </summary>
	private IEnumerator TimeAttackTimer()
	{
		yield return new WaitForSeconds(Constants.TIME_ATTACK_SECONDS);
		Finish();
		UI.Instance.ShowLossPopUp();
	}

	private void StopTimers()
	{
		if (CoroutinesManager.Instance.gameTimer != null)
		{
			CoroutinesManager.Instance.StopCoroutine(CoroutinesManager.Instance.gameTimer);
		}
		if (CoroutinesManager.Instance.timeAttackTimer != null)
		{
			CoroutinesManager.Instance.StopCoroutine(CoroutinesManager.Instance.timeAttackTimer);
		}
	}

	private void Finish()
	{
		state = State.Finished;
		StopTimers();
	}

	// Won when all four foundations hold 13 cards.
	public void CheckWin()
	{
		// A foundation under 13 cards returns at once; on a win the timers stop, so GameTime stays
		// fixed for the daily result.
		foreach (FinalStack stack in FinalStack.Instance)
		{
			if (stack.cards.Count < 13)
			{
				return;
			}
		}
		Finish();
		UI.Instance.BlockScreenForWin();
		CardsAnimationManager.PlayRandomAnimation();
		Rocket.StartShooting();
		if (isDailyChallenge)
		{
			GameData.Instance.DailyWon(Steps, GameTime, Calendar.Instance.dateCurrent);
		}
	}
}
