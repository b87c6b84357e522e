using System.Collections.Generic;
using UnityEngine;

// A foundation: all its cards lie on the pile.
public class FinalStack : CardsStack
{
	public static new List<FinalStack> Instance = new List<FinalStack>();
	public ParticleSystem particleSystem;

	private void Awake()
	{
		Instance.Add(this);
		Rect = GetComponent<RectTransform>();
	}

	public override Vector2 GetCardPositionInStack(Card card)
	{
		return Rect.anchoredPosition;
	}
}
