using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MyExtensions;

// A card on the board: its data and stack, its slides, and the taps, drags and drops on it.
public class Card : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
{
	// In deal order.
	public static Card[] cards = new Card[52];
	// The chosen back, kept for cards dealt later.
	private static Sprite backSprite;
	// Cards sent to a foundation in a row.
	private static int finalStackSeriesCounter;

	public CardData cardData;
	public RectTransform rect;
	public CardsStack stack;
	// Shown while the card is closed.
	public Image backImage;
	// This card and the cards above it during a drag, else null.
	public List<Card> DraggedCards { get; private set; }
	private int slideId;

	public Color color
	{
		get { return cardData.suit == CardData.Suit.Diamond || cardData.suit == CardData.Suit.Heart ? Color.red : Color.black; }
	}
	private bool IsTop
	{
		get { return stack.cards[stack.cards.Count - 1] == this; }
	}

	private void Awake()
	{
		rect = GetComponent<RectTransform>();
		if (backSprite)
		{
			backImage.sprite = backSprite;
		}
	}

	public static void SetCardsBack(int id)
	{
		backSprite = Technical.LoadSprite(Resources.backs[id].PathLocal);
		foreach (Card card in cards)
		{
			if (card)
			{
				card.backImage.sprite = backSprite;
			}
		}
	}

	public static IEnumerator TimerToRefreshFinalStackSeriesCounter()
	{
		yield return new WaitForSeconds(3f);
		finalStackSeriesCounter = 0;
	}

	// Puts this card on top of the target stack.
	public void PutOn(CardsStack target)
	{
		if (stack)
		{
			stack.cards.Remove(this);
		}
		cardData.idInStack = target.cards.Count;
		target.cards.Add(this);
		stack = target;
		transform.SetAsLastSibling();
	}

	public void SetOpened(bool isOpened)
	{
		cardData.isOpened = isOpened;
		backImage.gameObject.SetActive(!isOpened);
	}

	public IEnumerator SmoothMoveRect(Vector2 target, float seconds)
	{
		// A newer slide of this card takes over from this one.
		int id = ++slideId;
		IEnumerator mover = rect.SmoothMoveRectDelta(target - rect.anchoredPosition, seconds, 0f, null);
		while (id == slideId && mover.MoveNext())
		{
			yield return mover.Current;
		}
	}

	// The slide runs on CoroutinesManager, so a menu switch that hides the board does not stop it.
	public void RefreshPosition()
	{
		CoroutinesManager.Instance.StartCoroutine(SmoothMoveRect(stack.GetCardPositionInStack(this), 0.15f));
	}

	// Moves the cards (bottom one first) onto the target stack as one step.
	public static void Move(List<Card> moving, CardsStack target)
	{
		CardsStack from = moving[0].stack;
		// Moved cards need no slide back at the end of a drag.
		moving[0].DraggedCards = null;
		foreach (Card card in moving)
		{
			card.PutOn(target);
			card.RefreshPosition();
		}
		Game.Steps += 1;

		// The tableau column left behind turns up its new top card.
		if (from.GetType() == typeof(CardsStack) && from.cards.Count > 0)
		{
			from.cards[from.cards.Count - 1].SetOpened(true);
		}
		if (from == OpenedStack.Instance)
		{
			OpenedStack.Instance.AlignCards();
		}

		FinalStack finalStack = target as FinalStack;
		if (finalStack)
		{
			finalStackSeriesCounter += 1;
			CoroutinesManager.Instance.StopCoroutine(CoroutinesManager.Instance.timerToRefreshFinalStackSeriesCounter);
			CoroutinesManager.Instance.timerToRefreshFinalStackSeriesCounter = TimerToRefreshFinalStackSeriesCounter();
			CoroutinesManager.Instance.StartCoroutine(CoroutinesManager.Instance.timerToRefreshFinalStackSeriesCounter);
			if (finalStackSeriesCounter > 1)
			{
				finalStack.particleSystem.Play();
			}
		}

		Game.Instance.CheckWin();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (Game.state != Game.State.Playing)
		{
			return;
		}
		if (stack == ClosedStack.Instance)
		{
			ClosedStack.Instance.OnPointerClick(eventData);
		}
		// A double tap sends an open top card (not one already on a foundation) to a foundation.
		else if (eventData.clickCount == 2 && cardData.isOpened && IsTop && !(stack is FinalStack))
		{
			foreach (FinalStack finalStack in FinalStack.Instance)
			{
				if (GameLogic.IsCorrectStep(this, finalStack))
				{
					Move(new List<Card> { this }, finalStack);
					break;
				}
			}
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		DraggedCards = null;
		// Only open cards; from the waste and the foundations only the top one.
		if (Game.state != Game.State.Playing || !cardData.isOpened || (stack.GetType() != typeof(CardsStack) && !IsTop))
		{
			return;
		}
		DraggedCards = stack.cards.GetRange(cardData.idInStack, stack.cards.Count - cardData.idInStack);
		foreach (Card card in DraggedCards)
		{
			card.transform.SetAsLastSibling();
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (DraggedCards == null)
		{
			return;
		}
		foreach (Card card in DraggedCards)
		{
			card.rect.anchoredPosition += eventData.delta / Constants.SCREEN_SCALE_FACTOR;
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (DraggedCards == null)
		{
			return;
		}
		// Cards a drop did not move slide back.
		foreach (Card card in DraggedCards)
		{
			card.RefreshPosition();
		}
		DraggedCards = null;
	}

	public void OnDrop(PointerEventData eventData)
	{
		stack.OnDrop(eventData);
	}
}
