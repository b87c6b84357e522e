/*
 * Builds and runs the purchase screen for backgrounds or card backs. SetShopType picks the
 * catalogue and marks the grid stale, and RefreshShop rebuilds it only when stale. The rebuild
 * adds one ShopElement per line of a local data file, taken from the matching resource list. Owned
 * ids live in Purchases, which ShopElement.ParentList reads. DoneButton checks the choice and
 * waits for pending downloads, then DoneChanges buys the item if needed, writes the purchase lists
 * to the database, deducts coins, and applies and saves the selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using MyExtensions;

public class Shop : MonoBehaviour
{
	public static Shop Instance { get; private set; }
	public enum Type { Backgrounds, Backs };
	public RectTransform elementsParent;
	public List<ShopElement> elements;
	[HideInInspector]
	public ShopElement selectedElement;
	/// <summary>
	/// Serialized whole to JSON in DoneChanges, so the database copy is replaced with both lists
	/// each time.
	/// </summary>
	public Purchases purchases = new Purchases();
	public GameObject shopElementShadowPrefab, elementPrefab;
	public Text titleText;
	public Type type;
	/// <summary>
	/// Cached in Start; AddElement spreads five columns across this width.
	/// </summary>
	public float elementsParentWidth;
	/// <summary>
	/// Cleared when the type changes and set after a rebuild, so reopening the same shop reuses its
	/// elements.
	/// </summary>
	public bool isShopLoadedAndOpened = false;
	[System.Serializable]
	public class Purchases
	{
		public List<int> backs;
		public List<int> backgrounds;
		public Purchases()
		{
			backs = new List<int>();
			backgrounds = new List<int>();
			Debug.Log(backs);
		}
	}

	private void Awake()
	{
		if (!Instance)
		{
			Instance = this;
		}
		else Technical.SingletonCloneCreated(this);
	}
	private void Start()
	{
		elementsParentWidth = elementsParent.rect.size.x;
	}
	public void SetShopType(int typeId)
	{
		// Choosing the current type again keeps the loaded grid.
		if ((int)type != typeId)
		{
			type = (Type)typeId;
			isShopLoadedAndOpened = false;
		}
	}
	public void RefreshShop()
	{
		if (isShopLoadedAndOpened) return;
		ClearShop();
		switch (type)
		{
			case Type.Backgrounds:
				Debug.Log(Resources.backgroundsData.PathLocal);
				// Only the line count is used: line i maps to miniature i, so the resource list
				// needs at least as many entries as the file has lines.
				string[] data = File.ReadAllLines(Resources.backgroundsData.PathLocal);
				for (int i = 0; i < data.Length; i++)
					AddElement(Resources.backgroundsMiniatures[i]);
				titleText.text = "Backgrounds";
				break;
			case Type.Backs:
				Debug.Log(Resources.backsData.PathLocal);
				data = File.ReadAllLines(Resources.backsData.PathLocal);
				for (int i = 0; i < data.Length; i++)
					AddElement(Resources.backs[i]);
				titleText.text = "Cards' Backgrounds";
				break;
		}
		isShopLoadedAndOpened = true;
	}
	public void DoneButton()
	{
		Debug.Log("ChooseElement");
		if (selectedElement == null)
		{
			UI.ShowMenu(UI.Menu.Game);
			return;
		}
		if (ShopElement.shopElementShadowCurrent != null)
		{
			Destroy(ShopElement.shopElementShadowCurrent.gameObject);
		}
		// If the player can't afford the item, the selection is dropped and the shop stays open.
		if (!selectedElement.IsPurchased && GameData.Coins < selectedElement.Cost)
		{
			selectedElement = null;
			return;
		}
		// The popup closes once the download count reaches zero, then applies the choice.
		NetworkPopUp.ClosingConditional closingConditional = () => FirebaseStorageScript.filesDownloading == 0;
		NetworkPopUp.EventAfterClosing eventAfterClosing = () => { DoneChanges(); };
		if (FirebaseStorageScript.filesDownloading > 0)
		{
			NetworkPopUp.CreatePopUpDownloading("Downloading Image in the High Resolution...", closingConditional, eventAfterClosing);
			// selectedElement is kept here because DoneChanges reads it after the popup closes.
			return;
		}
		else
		{
			DoneChanges();
		}
		selectedElement = null;
	}
	private void DoneChanges()
	{
		Debug.Log(selectedElement.id);
		Debug.Log(selectedElement.IsPurchased);
		if (!selectedElement.IsPurchased)
		{
			if (GameData.Coins >= selectedElement.Cost)
			{
				// Adding the id before ToJson puts the new purchase in the written JSON.
				selectedElement.ParentList.Add(selectedElement.id);
				string json = JsonUtility.ToJson(Shop.Instance.purchases);
				string path = "/users/" + GameData.playerId + "/purchases";
				FirebaseDatabaseScript.WriteRequest<string> request = new FirebaseDatabaseScript.WriteRequest<string>(path, json, true);
				FirebaseDatabaseScript.WriteValue(request);
				GameData.Coins -= selectedElement.Cost;
				Debug.Log(selectedElement.ParentList);
				Debug.Log(selectedElement.ParentList.Count);
				// The setter only hides the price and coin icon; ownership comes from the list
				// updated above.
				selectedElement.IsPurchased = true;
			}
			else return;
		}
		switch (type)
		{
			case Type.Backgrounds:
				Game.SetBackground(selectedElement.id);
				Files.SaveParam(Files.Param.BackgroundId, selectedElement.id);
				break;
			case Type.Backs:
				Card.SetCardsBack(selectedElement.id);
				Files.SaveParam(Files.Param.BackId, selectedElement.id);
				break;
		}
		selectedElement = null;
		UI.ShowMenu(UI.Menu.Game);
	}
	public void ClearShop()
	{
		foreach (ShopElement element in elements)
		{
			// The miniature's texture and sprite were made for this element alone.
			Destroy(element.image.sprite.texture);
			Destroy(element.image.sprite);
			Destroy(element.gameObject);
		}
		elements.Clear();
	}
	public void AddElement(Resources.Resource resource)
	{
		Debug.Log(resource.fileName);
		ShopElement element = Instantiate(elementPrefab, elementsParent.transform).GetComponent<ShopElement>();
		// The column is count % 5 and the row is count / 5. With a width of 1000, the seventh
		// element (count 6) sits at x = 1000 * 1.5 / 5 = 300 and y = -SHOP_SPACING.
		element.GetComponent<RectTransform>().anchoredPosition = new Vector2(elementsParentWidth * (0.5f + elements.Count % 5) / 5f, -Constants.SHOP_SPACING * (elements.Count / 5));
		// One spacing per row, e.g. the sixth element makes 500.
		elementsParent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Constants.SHOP_SPACING * (1 + elements.Count / 5));
		byte[] imageData = File.ReadAllBytes(resource.PathLocal);
		// The 200 by 200 size is replaced by the file's own dimensions when LoadImage decodes it.
		Texture2D image = new Texture2D(200, 200);
		image.LoadImage(imageData);
		Rect miniatureRect = new Rect(0f, 0f, image.width, image.height);
		// Bottom-left pivot with one pixel per unit.
		element.image.sprite = Sprite.Create(image, miniatureRect, new Vector2(0f, 0f), 1);
		element.Cost = resource.cost;
		// The id equals the element's index in the resource list; ShopElement uses it to index
		// Resources.backgrounds or Resources.backs.
		element.id = elements.Count;
		element.type = type;
		switch (type)
		{
			case Type.Backgrounds:
				element.IsPurchased = purchases.backgrounds.Contains(element.id);
				break;
			case Type.Backs:
				element.IsPurchased = purchases.backs.Contains(element.id);
				break;
		}
		elements.Add(element);
	}
}
