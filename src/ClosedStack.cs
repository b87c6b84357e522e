using UnityEngine;
using UnityEngine.EventSystems;

// The stock: a tap turns cards onto the waste, or turns the waste back when empty.
public class ClosedStack : CardsStack, IPointerClickHandler
{
	public static new ClosedStack Instance { get; private set; }
	public int cardsReturnedCounter;

	private void Awake()
	{
		Instance = this;
		Rect = GetComponent<RectTransform>();
	}

	public override Vector2 GetCardPositionInStack(Card card)
	{
		return Rect.anchoredPosition;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (Game.state != Game.State.Playing)
		{
			return;
		}
		if (cards.Count > 0)
		{
			// 3 cards in draw 3 (fewer when fewer are left), else 1.
			for (int i = 0; i < (Game.Instance.isDrawThreeGame ? 3 : 1) && cards.Count > 0; i++)
			{
				Card card = cards[cards.Count - 1];
				card.PutOn(OpenedStack.Instance);
				card.SetOpened(true);
				card.RefreshPosition();
			}
			OpenedStack.Instance.AlignCards();
		}
		else
		{
			// Vegas mode turns the waste back at most twice in draw 3 and never in draw 1.
			if (OpenedStack.Instance.cards.Count == 0
				|| (Game.Instance.IsVegasModeGame && cardsReturnedCounter >= (Game.Instance.isDrawThreeGame ? 2 : 0)))
			{
				return;
			}
			while (OpenedStack.Instance.cards.Count > 0)
			{
				Card card = OpenedStack.Instance.cards[OpenedStack.Instance.cards.Count - 1];
				card.PutOn(this);
				card.SetOpened(false);
				card.RefreshPosition();
			}
			cardsReturnedCounter += 1;
		}
		Game.Steps += 1;
	}
}
