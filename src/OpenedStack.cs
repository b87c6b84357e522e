using UnityEngine;


/// <summary>
/// Waste pile. Only the last three cards are fanned out.
/// </summary>
public class OpenedStack : CardsStack
{
	public static OpenedStack Instance;

	private void Awake()
	{
		Instance = this;
		deckType = CardsStack.DeckType.Stack3;
		Rect = GetComponent<RectTransform>();
	}

	public void AlignCards()
	{
		Debug.Log("Aligning cards in the OpenedStack");

		float newX = 0, newY = 0;
		// Every card except the last three sits exactly on the pile position.
		for (int i = 0; i < cards.Count - 3; i++)
		{
			newX = Rect.anchoredPosition.x;
			newY = Rect.anchoredPosition.y;

			cards[i].StartCoroutine(cards[i].SmoothMoveRect(new Vector2(newX, newY), 0.15f));
		}
		if (cards.Count > 0)
		{
			for (int i = Mathf.Max(cards.Count - 3, 0); i <= cards.Count - 1; i++)
			{
				// The last three cards get offsets of 0, 1 and 2 deltas (a shorter waste the last of
				// these), negated in left-hand mode so the fan mirrors with the layout.
				newX = Rect.anchoredPosition.x + (i - cards.Count + 3) * Constants.CARDS_STACK_POSITION_DELTA_HORIZONTAL
					* (Game.Instance.IsLeftHandMode ? -1 : 1);
				newY = Rect.anchoredPosition.y;

				cards[i].StartCoroutine(cards[i].SmoothMoveRect(new Vector2(newX, newY), 0.15f));
			}
		}
	}


	/// <summary>
	/// The offset is clamp(3 - (Count - idInStack), 0, 2) deltas. With Count 10, idInStack 9 gives
	/// 2 and idInStack 7 gives 0.
	/// </summary>
	public override Vector2 GetCardPositionInStack(Card card)
	{
		Vector2 newPos = new Vector3()
		{
			x = Rect.anchoredPosition.x
				+ (Mathf.Clamp(3 - (cards.Count - card.cardData.idInStack), 0, 2)) * Constants.CARDS_STACK_POSITION_DELTA_HORIZONTAL 
				* (Game.Instance.IsLeftHandMode?-1:1),
			y = Rect.anchoredPosition.y
		};
		return newPos;
	}
}
