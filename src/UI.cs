/*
 * Switches between full-screen menus, each an entry in menus indexed by its Menu value, and drives
 * the auto and game-over popups. ShowMenu hides every menu and the finish popup, turns on the
 * requested menu and runs its setup. Opening Shop while files are still downloading shows a
 * download popup instead, which reopens the shop when they finish. Escape sends Main and Winning
 * to Game and every other menu to Main. The auto popup slides 250 units, and a three-state guard
 * ignores overlapping moves.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MyExtensions;

public class UI : MonoBehaviour
{
	public static UI Instance { get; private set; }
	/// <summary>
	/// Set at the end of each completed ShowMenu; Update reads it to route Escape.
	/// </summary>
	public static Menu menuCurrent;
	/// <summary>
	/// The value order must match the order of menus, since ShowMenu indexes the array by it.
	/// </summary>
	public enum Menu
	{
		Main,
		Game,
		Settings,
		ShopMenu,
		Shop,
		DailyChallenge,
		Winning,
		DailyBonus,
		CoinsMenu,
		Info,
		InfoPage,
		Trophy,
		Statistic
	}

	public bool IsCorrectRotationMode
	{
		get
		{
			// Only a screen-space overlay canvas counts as this mode.
			return canvas.renderMode == RenderMode.ScreenSpaceOverlay;
		}
	}
	public PositionState autoPopUpState;
	public GameObject autoPopUp;
	public GameObject finishPopUp;
	public GameObject[] menus;
	public Material[] suitMaterials;
	public Sprite[] shadowsColored;
	public Canvas canvas;
	public enum PositionState { Start, Movement, End };

	private void Awake()
	{
		if (!Instance)
		{
			Instance = this;
		}
		else Destroy(gameObject);
		// Every menu object is turned on at startup, whatever its state in the scene.
		foreach (GameObject menu in menus)
		{
			menu.SetActive(true);
		}
	}
	private void Start()
	{
        Debug.Log(canvas.scaleFactor);
		// Settings re-reads this value after orientation changes.
		Constants.SCREEN_SCALE_FACTOR = canvas.scaleFactor;
	}
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			switch (menuCurrent)
			{
				case Menu.Main:
					ShowMenu(Menu.Game);
					break;
				case Menu.Winning:
					ShowMenu(Menu.Game);
					break;
				default:
					ShowMenu(Menu.Main);
					break;
			}
		}
	}
	public void CloseGame()
	{
		Application.Quit();
	}
	public static void ShowMenu(Menu menu)
	{
        Debug.Log(FirebaseStorageScript.filesDownloading);
		if (menu == Menu.Shop && FirebaseStorageScript.filesDownloading > 0)
		{
			NetworkPopUp.ClosingConditional closingConditional = () => { return FirebaseStorageScript.filesDownloading == 0; };
			NetworkPopUp.EventAfterClosing eventAfterClosing = () =>
			{
				UI.ShowMenu(UI.Menu.Shop);
				// This call is skipped inside RefreshShop, because the ShowMenu above already
				// loaded the shop and set isShopLoadedAndOpened.
				Shop.Instance.RefreshShop();
			};
			NetworkPopUp.CreatePopUpDownloading("Downloading Resources...", closingConditional, eventAfterClosing);
		}
		else
		{
			foreach (GameObject menuGO in Instance.menus)
			{
				menuGO.SetActive(false);
			}
			Instance.HideFinishPopUp();
			// The enum value is used directly as the array index.
			Instance.menus[(int)menu].SetActive(true);
			switch (menu)
			{
				case Menu.Main:
					// Game stays visible underneath Main and Settings.
					Instance.menus[(int)Menu.Game].SetActive(true);
					break;
				case Menu.Shop:
					Shop.Instance.RefreshShop();
					break;
				case Menu.Settings:
					Instance.menus[(int)Menu.Game].SetActive(true);
					break;
				case Menu.DailyChallenge:
                    if (Network.IsInternetConnected())
                    {
                        if (!Calendar.Instance.isCurrentMonth)
                        {
                            // Opens the current month if the calendar shows a different one, then
                            // selects today.
                            Calendar.Instance.OpenMonth(DateTime.Today);
                            Daily.Instance.RefreshDaily();
                        }
                        Daily.Instance.ChooseDay(DateTime.Today.Day);
                    }
                    else
                    {
                        // Returns before menuCurrent is set, so Main, recorded by the nested call,
                        // remains current.
                        ShowMenu(Menu.Main);
                        Popup.CreatePopup("Please, connect to the Internet...", "Ok");
                        return;
                    }
					break;
				case Menu.Winning:
					Winning.Instance.WinningDealShow();
					break;
				case Menu.Trophy:
					TrophyPanel.Instance.SetScore();
					break;
				case Menu.Statistic:
					StatisticPanel.Instance.SetStatistic();
					break;
			}
			menuCurrent = menu;
		}
	}
	public void SetCorrectRotationMode()
	{
	}
	public void SetCorrectAnimationsMode()
	{
	}
	public static void HideAll()
	{
		foreach (GameObject menu in Instance.menus)
		{
			menu.SetActive(false);
		}
	}
	/// <summary>
	/// Int overload that UI button events can bind to.
	/// </summary>
	public void ShowMenu(int menuId)
	{
		ShowMenu((Menu)menuId);
	}
	public void ShowAutoPopUp()
	{
		// The popup moves Start, then Movement, then End; showing is allowed only from Start and
		// hiding only from End.
		if (autoPopUpState != PositionState.Start) return;
		autoPopUpState = PositionState.Movement;
		StartCoroutine(autoPopUp.GetComponent<RectTransform>().SmoothMoveRectDelta(new Vector2(0f, 250f),
									  0.3f, 0f, () => autoPopUpState = PositionState.End));
	}
	public void HideAutoPopUp()
	{
		if (autoPopUpState != PositionState.End) return;
		autoPopUpState = PositionState.Movement;
		StartCoroutine(autoPopUp.GetComponent<RectTransform>().SmoothMoveRectDelta(new Vector2(0f, -250f),
										  0.3f, 0f, () => autoPopUpState = PositionState.Start));
	}
	public void BlockScreenForWin()
	{
		finishPopUp.SetActive(true);
		// Shows the blocking overlay without its panel.
		finishPopUp.transform.Find("PopUp").gameObject.SetActive(false);
	}
	public void ShowWinPopUp(object sender = null, System.EventArgs e = null)
	{
		// Score is 200 minus steps, so 35 steps give 165; past 200 steps it goes negative.
		int score = 200 - Game.Steps;

		StatisticSave.SaveWon(score);
		finishPopUp.SetActive(true);
		finishPopUp.transform.Find("PopUp").gameObject.SetActive(true);
		FinishPopUp.Instance.popUpImage.sprite = FinishPopUp.Instance.winSprite;
		FinishPopUp.Instance.winningDealText.text = "You Solved For Winning Deal " + GameData.Instance.WinningDeal + "%";
		FinishPopUp.Instance.stepsText.text = Game.Steps.ToString();
		FinishPopUp.Instance.scoreText.text = (200 - Game.Steps).ToString();
		// Formats minutes and seconds, so 125.7 seconds shows as 2:05.
		FinishPopUp.Instance.timeText.text = String.Format("{0}:{1:00}", ((int)Game.Instance.GameTime / 60), ((int)Game.Instance.GameTime % 60));
		FinishPopUp.Instance.stepsBestText.text = GameData.Instance.stepsBest.ToString();
		FinishPopUp.Instance.scoreBestText.text = GameData.Instance.scoreBest.ToString();
		FinishPopUp.Instance.timeBestText.text = String.Format("{0}:{1:00}", ((int)GameData.Instance.timeBest.Value / 60), ((int)GameData.Instance.timeBest.Value % 60));
		TrophySave.SaveNewScore(score);
		// Time is passed in minutes.
		TrophySave.SaveNewTime(Game.Instance.GameTime / 60f);
		TrophySave.SaveNewStep(Game.Steps);
	}
	public void ShowLossPopUp()
	{
		int score = 200 - Game.Steps;

		TrophySave.SaveNewScore(score);
		StatisticSave.SaveLose();
		MusicManager.Instance.PlaySFX(MusicManager.Sfx.GameLost);
		finishPopUp.SetActive(true);
		FinishPopUp.Instance.popUpImage.sprite = FinishPopUp.Instance.lossSprite;
		FinishPopUp.Instance.winningDealText.text = "You lost the game";
		FinishPopUp.Instance.stepsText.text = Game.Steps.ToString();
		FinishPopUp.Instance.scoreText.text = (200 - Game.Steps).ToString();
		FinishPopUp.Instance.timeText.text = String.Format("{0}:{1:00}", ((int)Game.Instance.GameTime / 60), ((int)Game.Instance.GameTime % 60));
		// Missing best values display as empty text.
		FinishPopUp.Instance.stepsBestText.text = GameData.Instance.stepsBest?.ToString();
		FinishPopUp.Instance.scoreBestText.text = GameData.Instance.scoreBest?.ToString();
		FinishPopUp.Instance.timeBestText.text = (GameData.Instance.timeBest == null) ? string.Empty : String.Format("{0}:{1:00}", ((int)GameData.Instance.timeBest.Value / 60), ((int)GameData.Instance.timeBest.Value % 60));
	}
	public void HideFinishPopUp()
	{
		finishPopUp.SetActive(false);
	}
}
