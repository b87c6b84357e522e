using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

// A tableau column, and the base of the foundations, the stock and the waste.
public class CardsStack : MonoBehaviour, IDropHandler
{
	public static List<CardsStack> Instance = new List<CardsStack>();
	public enum DeckType { Stack, Stack3 }

	public List<Card> cards = new List<Card>();
	public DeckType deckType;
	public RectTransform Rect;
	public Vector2 rectPositionPortrait, rectPositionAlbum;

	private void Awake()
	{
		Instance.Add(this);
		Rect = GetComponent<RectTransform>();
	}

	// Down from the stack by the closed or open delta for each card below this one.
	public virtual Vector2 GetCardPositionInStack(Card card)
	{
		Vector2 position = Rect.anchoredPosition;
		for (int i = 0; i < card.cardData.idInStack; i++)
		{
			position.y -= cards[i].cardData.isOpened ? Constants.CARDS_STACK_POSITION_DELTA_VERTICAL : Constants.CARDS_STACK_POSITION_DELTA_VERTICAL_CLOSED;
		}
		return position;
	}

	public virtual void OnDrop(PointerEventData eventData)
	{
		Card card = eventData.pointerDrag.GetComponent<Card>();
		// Only a drag that a card accepted; a foundation takes one card at a time.
		if (Game.state != Game.State.Playing || !card || card.DraggedCards == null
			|| (this is FinalStack && card.DraggedCards.Count > 1))
		{
			return;
		}
		if (GameLogic.IsCorrectStep(card, this))
		{
			Card.Move(card.DraggedCards, this);
		}
	}
}
