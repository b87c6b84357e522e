/*
 * One tile in the shop grid. Ownership is not stored on the tile: IsPurchased looks the id up in
 * the Purchases list picked by type, and its setter only shows or hides the price. ChooseElement
 * checks that the item is available offline, makes the tile Shop's selection, and starts a
 * download of the full resource if it is missing. It also fades in a highlight behind the tile,
 * and the static field keeps one highlight at a time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;
using MyExtensions;

public class ShopElement : MonoBehaviour
{
	/// <summary>
	/// Shared by all tiles; each choice destroys the previous highlight before creating its own.
	/// </summary>
	public static Image shopElementShadowCurrent;
	public int id;
	private int _cost;
	public Image image;
	public Image coinImage;
	public Text costText;
	public Shop.Type type;

	public int Cost
	{
		get { return _cost; }
		set
		{
			_cost = value;
			costText.text = _cost.ToString();
		}
	}

	public List<int> ParentList
	{
		get
		{
			switch (type)
			{
				case Shop.Type.Backs:
					return Shop.Instance.purchases.backs;
				case Shop.Type.Backgrounds:
					return Shop.Instance.purchases.backgrounds;
				default:
					Debug.LogError("Type is not specified");
					return null;
			}
		}
	}
	public bool IsPurchased
	{
		// A null list, when the type matches no case, reads as not purchased.
		get { return ParentList?.Contains(id) ?? false; }
		set
		{
			costText.enabled = !value;
			coinImage.enabled = !value;
		}
	}

	public void ChooseElement()
	{
		if (shopElementShadowCurrent != null)
		{
			Destroy(shopElementShadowCurrent.gameObject);
		}
		// Offline, a tile can be chosen only if its full file is already on disk.
		if(!Network.IsInternetConnected())
		{
			switch (type)
			{
				case Shop.Type.Backgrounds:
					if (!File.Exists(Resources.backgrounds[id].PathLocal))
					{
						Popup.CreatePopup("Please, connect to the Internet...", "Ok");
						return;
					}
					break;
				case Shop.Type.Backs:
					if (!File.Exists(Resources.backs[id].PathLocal))
					{
						Popup.CreatePopup("Please, connect to the Internet...", "Ok");
						return;
					}
                    break;
			}
        }
		Shop.Instance.selectedElement = this;
        StartCoroutine(DownloadIfNotExistAndChoose());
		// The highlight sits 37 units above the tile, behind its siblings, and fades its alpha
		// from 0 to 1 over 0.5 seconds.
		shopElementShadowCurrent = Instantiate(Shop.Instance.shopElementShadowPrefab, transform.parent).GetComponent<Image>();
		shopElementShadowCurrent.GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().anchoredPosition.x,
																			   GetComponent<RectTransform>().anchoredPosition.y + 37f);
		shopElementShadowCurrent.transform.SetAsFirstSibling();
		Technical.ChangeColor(shopElementShadowCurrent, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0.5f);
	}
	/// <summary>
	/// Downloads the full file for this id if it is absent; Shop.DoneButton waits on
	/// FirebaseStorageScript.filesDownloading before applying.
	/// </summary>
	IEnumerator DownloadIfNotExistAndChoose()
	{
		{
			switch (type)
			{
				case Shop.Type.Backgrounds:
					if (!File.Exists(Resources.backgrounds[id].PathLocal))
					{
						yield return FirebaseStorageScript.DownloadFile(Resources.backgrounds[id]);
					}
					break;
				case Shop.Type.Backs:
					if (!File.Exists(Resources.backs[id].PathLocal))
					{
						yield return FirebaseStorageScript.DownloadFile(Resources.backs[id]);
					}
					break;
			}
        }
	}
}
