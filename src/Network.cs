/*
 * On start, downloads the resource index files and any missing background miniatures and card
 * backs, and loads the player's purchased items. It also offers a blocking connectivity check that
 * starts player-id assignment when no id is known yet. DownloadMiniatures waits for both index
 * files before listing resources, but each missing file then downloads in its own coroutine
 * without waiting. DownloadPurchasesData adds the purchased ids to the shop before
 * Resources.Initialize runs for that type. GetPlayerId reuses a saved id or registers a new one,
 * then asks DailyBonus to fetch its server data.
 */
using System;
using System.Collections;
using System.Net;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class Network : MonoBehaviour
{
	public static Network Instance { get; private set; }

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

	private void Start()
	{
		StartCoroutine(DownloadMiniatures());
		DownloadData();

	}

	/// <summary>
	/// Each line of an index file is the cost of one item (see Resources.BuildList). A line that is
	/// not a number throws and ends the coroutine.
	/// </summary>
	IEnumerator DownloadMiniatures()
	{
		Resources.backsData = new Resources.Resource(Resources.Type.Data)
		{
			fileName = "Backs",
			pathRelativeFolder = "Data/"
		};
		Resources.backgroundsData = new Resources.Resource(Resources.Type.Data)
		{
			fileName = "Backgrounds",
			pathRelativeFolder = "Data/"
		};
		// Both downloads are awaited because BuildList reads these index files next.
		yield return FirebaseStorageScript.DownloadFile(Resources.backgroundsData);
		yield return FirebaseStorageScript.DownloadFile(Resources.backsData);

		var miniatures = Resources.BuildList(Resources.backgroundsData, Resources.Type.BackgroundMiniature, "Backgrounds/Miniatures/", "Background_");
		Debug.Log(miniatures.Count);

		foreach (var res in miniatures)
		{
			if (!res.IsExistOnDevice)
			{
				// Not yielded, so all missing files download at the same time and the method ends
				// before they finish.
				StartCoroutine(FirebaseStorageScript.DownloadFile(res));
			}
		}

		var backs = Resources.BuildList(Resources.backsData, Resources.Type.Back, "Backs/", "Back_");
		Debug.Log(backs.Count);

		foreach (var res in backs)
		{
			if (!res.IsExistOnDevice)
			{
				StartCoroutine(FirebaseStorageScript.DownloadFile(res));
			}
		}
	}
	void DownloadData()
	{
		StartCoroutine(DownloadPurchasesData(Shop.Type.Backs));
		StartCoroutine(DownloadPurchasesData(Shop.Type.Backgrounds));
	}
	IEnumerator DownloadPurchasesData(Shop.Type type)
	{
		FirebaseDatabaseScript.ReadRequest<List<object>> readRequest
			= new FirebaseDatabaseScript.ReadRequest<List<object>>(
				"users/" + GameData.playerId + "/purchases/" + type.ToString().ToLower(), string.Empty);
		yield return FirebaseDatabaseScript.ReadValueList(readRequest);
		// Each stored entry is converted to an int id; Initialize runs only after the whole list
		// is added.
		for (int i = 0; i < readRequest.value.Count; i++)
		{
			if (type == Shop.Type.Backs)
			{
				Shop.Instance.purchases.backs.Add(Convert.ToInt32(readRequest.value[i]));
			}
			else if (type == Shop.Type.Backgrounds)
			{
				Shop.Instance.purchases.backgrounds.Add(Convert.ToInt32(readRequest.value[i]));
			}
		}
		if (type == Shop.Type.Backs)
		{
			Resources.Initialize(Resources.Type.Back);
		}
		else if (type == Shop.Type.Backgrounds)
		{
			Resources.Initialize(Resources.Type.Background);
		}
	}


	/// <summary>
	/// Blocks the calling thread until the response arrives. Status codes 200–298 count as
	/// connected, and any exception returns false.
	/// </summary>
	public static bool IsInternetConnected()
	{
		HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(Constants.CONNECTION_CHECK_URL);
		try
		{
			using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
			{
				bool isConnected = (int)webResponse.StatusCode < 299 && !((int)webResponse.StatusCode < 200);
				if (GameData.playerId == null)
				{
					// Id assignment starts on any response, whether or not the status counts as
					// connected.
					Instance.StartCoroutine(Instance.GetPlayerId());
				}
				return isConnected;
			}
		}
		catch
		{
			return false;
		}
	}

	public IEnumerator GetPlayerId()
	{
		string strPlayerId = Files.ReadParam(Files.Param.PlayerId);
		if (string.IsNullOrEmpty(strPlayerId))
		{
			FirebaseDatabaseScript.ReadRequest<string> readRequest
				= new FirebaseDatabaseScript.ReadRequest<string>("users", "0");
			yield return FirebaseDatabaseScript.GetChildCount(readRequest);
			Debug.Log(readRequest.childsCount);
			// The new id equals the current number of children under "users", for example 57
			// existing entries give id 57.
			GameData.playerId = Convert.ToInt64(readRequest.childsCount);
			Files.SaveParam(Files.Param.PlayerId, GameData.playerId + "");
			var writeRequest = new FirebaseDatabaseScript.WriteRequest<string>("users/" + GameData.playerId + "/name", GameData.playerId + "", false);
			FirebaseDatabaseScript.WriteValue(writeRequest);
			writeRequest = new FirebaseDatabaseScript.WriteRequest<string>("users/" + GameData.playerId + "/registration",
				Technical.ConvertDateTimeToDateString(DateTime.Today), false);
			FirebaseDatabaseScript.WriteValue(writeRequest);
		}
		else
		{
			// A saved id is parsed as a 32-bit int and then widened to long.
			GameData.playerId = Convert.ToInt32(strPlayerId);
		}

		Technical.Console(GameData.playerId);
		// The daily bonus request runs only after playerId is set, on both branches.
		DailyBonus.Instance.GetInfoFromServer();
	}

}
