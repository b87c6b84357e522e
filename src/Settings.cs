/*
 * Keeps the game's toggleable settings on one scene instance. Vegas mode and draw-three update
 * their label and are saved through Files.SaveParam on every set, and left-hand mode mirrors the
 * stack positions. Orientation follows a three-step cycle, and each change goes through
 * SetOrientation. It moves every stack to its stored portrait or landscape position, re-applies
 * the left-hand mirror, rescales through ResizeCards and refreshes the cards. AutoRotation hands
 * control to the OrientationChecker coroutine, which is kept on CoroutinesManager so this class
 * can stop it. The tutorial plays a video on a spawned player, and EndReached removes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using MyExtensions;

public class Settings : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; any later copy is passed to Technical.SingletonCloneCreated instead.
	/// </summary>
	public static Settings Instance { get; private set; }
	public Text isLeftHandModeText;
	public Text isDrawThreeText;
	public Text isVegasModeText;
	public Text orientationText;
	public GameObject closeVideoButton;
	public GameObject mainCamera;
	public VideoPlayer videoPlayer;
	public AudioSource audioSource;
	/// <summary>
	/// Starts on; the label and the saved value change only when IsDrawThree is assigned.
	/// </summary>
	private bool _isDrawThree = true;
	private bool _isVegasMode;
	/// <summary>
	/// The mode tracked by the SwitchOrientation cycle; SwitchOrientation treats Unknown as
	/// Portrait.
	/// </summary>
	public ScreenOrientation screenOrientation = ScreenOrientation.Portrait;
	/// <summary>
	/// Flips each time ResizeCards goes past its guards and applies a scale factor.
	/// </summary>
	private bool isCardsSizeIncreased = false;

	public bool IsVegasMode
	{
		get { return _isVegasMode; }
		set
		{
			_isVegasMode = value;
			// Writes to the singleton's label through Instance, not through this object.
			Instance.isVegasModeText.text = "Vegas Mode " + (_isVegasMode ? "On" : "Off");
			Files.SaveParam(Files.Param.IsVegasMode, _isVegasMode);
		}
	}
	public bool IsDrawThree
	{
		get { return _isDrawThree; }
		set
		{
			_isDrawThree = value;
			isDrawThreeText.text = "Draw 3 " + (_isDrawThree ? "On" : "Off");
			Files.SaveParam(Files.Param.IsDrawThree, _isDrawThree);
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
		// Storing an enumerator here gives the StopCoroutine calls in SetOrientation and
		// SwitchOrientation a reference to pass before AutoRotation is first chosen.
		CoroutinesManager.Instance.orientationChecker = OrientationChecker();
		CoroutinesManager.Instance.StopCoroutine(CoroutinesManager.Instance.orientationChecker);
	}
	public void SwitchTimeAttack()
	{
		Game.isTimeAttack = !Game.isTimeAttack;
	}
	public void SwitchVegasMode()
	{
		IsVegasMode = !IsVegasMode;
	}
	public void SwitchDrawThree()
	{
		IsDrawThree = !IsDrawThree;
	}
	public void SwitchHandMode()
	{
		// MirrorStacks negates x whatever the flag is, so the flag and the layout only stay in
		// step if every toggle goes through here.
		Game.Instance.IsLeftHandMode = !Game.Instance.IsLeftHandMode;
		MirrorStacks();
		// Cards are placed only once the game has left PreStart.
		if (Game.state != Game.State.PreStart)
		{
			foreach (Card card in Card.cards)
			{
				card.RefreshPosition();
			}
			OpenedStack.Instance.AlignCards();
		}
	}
	// Negating every stack's anchored x mirrors the layout, so a stack at x=120 moves to -120; a
	// second call undoes it.
	public static void MirrorStacks()
	{
		// A new list, so adding the final, opened and closed stacks leaves CardsStack.Instance
		// unchanged.
		List<CardsStack> stacks = new List<CardsStack>(CardsStack.Instance);
		stacks.AddRange(FinalStack.Instance);
		stacks.Add(OpenedStack.Instance);
		stacks.Add(ClosedStack.Instance);
		foreach (CardsStack stack in stacks)
		{
			stack.Rect.anchoredPosition = new Vector2(-stack.Rect.anchoredPosition.x, stack.Rect.anchoredPosition.y);
		}
	}
	/// <summary>
	/// Cycles Portrait to LandscapeLeft to AutoRotation and back to Portrait; any other stored
	/// value matches no branch and only reshows the game menu.
	/// </summary>
	public void SwitchOrientation()
	{
		if (screenOrientation == ScreenOrientation.Unknown)
		{
			screenOrientation = ScreenOrientation.Portrait;
		}

		if (screenOrientation == ScreenOrientation.Portrait)
		{
			// SetOrientation runs before screenOrientation is updated, because it reads the
			// previous mode to decide whether to stop the checker.
			SetOrientation(ScreenOrientation.LandscapeLeft);
			screenOrientation = ScreenOrientation.LandscapeLeft;
			orientationText.text = "Orientation: Landscape";
		}
		else if (screenOrientation == ScreenOrientation.LandscapeLeft)
		{
			SetOrientation(ScreenOrientation.AutoRotation);
			screenOrientation = ScreenOrientation.AutoRotation;
			orientationText.text = "Orientation: Autorotation";
		}
		else if (screenOrientation == ScreenOrientation.AutoRotation)
		{
			// Leaving AutoRotation stops the checker.
			CoroutinesManager.Instance.StopCoroutine(CoroutinesManager.Instance.orientationChecker);
			SetOrientation(ScreenOrientation.Portrait);
			screenOrientation = ScreenOrientation.Portrait;
			orientationText.text = "Orientation: Portrait";
		}
		// Every press ends on the game menu.
		UI.ShowMenu(UI.Menu.Game);
	}
	public void ShowTutorial()
	{
		CoroutinesManager.Instance.StartCoroutine(ShowingTutorial());
	}
	/// <summary>
	/// Spawns the video camera prefab under the root's parent and routes its first audio track to
	/// that object's AudioSource. It then waits for preparation before playing, so the menus stay
	/// up until playback begins.
	/// </summary>
	private IEnumerator ShowingTutorial()
	{
		videoPlayer = Instantiate(Prefabs.Instance.videoCamera, transform.root.parent).GetComponent<VideoPlayer>();
        audioSource = videoPlayer.GetComponent<AudioSource>();
		videoPlayer.url = Constants.RESOURCES_PATH + "/Resources/Tutorial.mp4";
		// EndReached runs when the clip finishes; CloseTutorialVideo calls the same method.
		videoPlayer.loopPointReached += EndReached;
		videoPlayer.EnableAudioTrack(0, true);
		videoPlayer.SetTargetAudioSource(0, audioSource);
		videoPlayer.Prepare();
		closeVideoButton.SetActive(true);
		while (!videoPlayer.isPrepared)
		{
			yield return null;
			// The close button destroys the player while it prepares.
			if (!videoPlayer) yield break;
		}
		videoPlayer.Play();
		// Both clocks are reset after Play so picture and sound start from zero together.
		videoPlayer.time = 0; audioSource.time = 0;
		UI.HideAll();
	}
	public void CloseTutorialVideo()
	{
		// Sends the close button through the same teardown as a finished clip.
		EndReached(videoPlayer);
	}
	/// <summary>
	/// Ignores its argument and destroys the player stored in the field, then restores the main
	/// camera and the game menu.
	/// </summary>
	private void EndReached(VideoPlayer vp)
	{
		Destroy(videoPlayer.gameObject);
		mainCamera.SetActive(true);
		closeVideoButton.SetActive(false);
		UI.ShowMenu(UI.Menu.Game);
	}
	private void SetOrientation(ScreenOrientation screenOrientationNew)
	{
		Technical.Console(screenOrientationNew.ToString());
		// The checker is stopped here only when the previous mode is not AutoRotation, so its own
		// calls, made while the mode is AutoRotation, never stop it; SwitchOrientation stops it
		// when the cycle leaves AutoRotation.
		if (screenOrientation != ScreenOrientation.AutoRotation) CoroutinesManager.Instance.StopCoroutine(CoroutinesManager.Instance.orientationChecker);
		switch (screenOrientationNew)
		{
			case ScreenOrientation.LandscapeLeft:
				// Every branch but AutoRotation sets the screen orientation, then moves each stack
				// to the matching stored position.
				UI.Instance.SetCorrectRotationMode();
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				foreach (CardsStack s in CardsStack.Instance)
				{
					s.Rect.anchoredPosition = s.rectPositionAlbum;
				}
				foreach (FinalStack s in FinalStack.Instance)
				{
					Debug.Log(s.Rect);
					s.Rect.anchoredPosition = s.rectPositionAlbum;
				}
				OpenedStack.Instance.Rect.anchoredPosition = OpenedStack.Instance.rectPositionAlbum;
				ClosedStack.Instance.Rect.anchoredPosition = ClosedStack.Instance.rectPositionAlbum;
				break;
			case ScreenOrientation.AutoRotation:
				// Moves no stacks. A fresh checker is started, and the early return skips
				// mirroring, scaling and the card refresh. The checker later calls back here with
				// Portrait or LandscapeLeft.
				CoroutinesManager.Instance.orientationChecker = OrientationChecker();
				CoroutinesManager.Instance.StartCoroutine(CoroutinesManager.Instance.orientationChecker);
				return;
			case ScreenOrientation.Portrait:
			// Any other value is laid out as portrait.
			default:
				UI.Instance.SetCorrectAnimationsMode();
				Screen.orientation = ScreenOrientation.Portrait;
				foreach (CardsStack s in CardsStack.Instance)
				{
					s.Rect.anchoredPosition = s.rectPositionPortrait;
				}
				foreach (FinalStack s in FinalStack.Instance)
				{
					s.Rect.anchoredPosition = s.rectPositionPortrait;
				}
				OpenedStack.Instance.Rect.anchoredPosition = OpenedStack.Instance.rectPositionPortrait;
				ClosedStack.Instance.Rect.anchoredPosition = ClosedStack.Instance.rectPositionPortrait;
				break;
		}
		// The positions above are right-hand ones; left-hand mode mirrors them again.
		if (Game.Instance.IsLeftHandMode) MirrorStacks();
		// The canvas scale factor is read a frame later and stored in
		// Constants.SCREEN_SCALE_FACTOR.
		Technical.CallInNextFrame(delegate 
		{
			Constants.SCREEN_SCALE_FACTOR = UI.Instance.canvas.scaleFactor;
            Debug.Log(Constants.SCREEN_SCALE_FACTOR);
		});
		// Resizing comes before the refresh so the cards are placed with the updated spacing
		// constants.
		ResizeCards();
		if (Game.state != Game.State.PreStart)
		{
			foreach (Card card in Card.cards)
			{
				card.RefreshPosition();
			}
		}
	}
	/// <summary>
	/// Multiplies the spacing constants and the size of every stack, final-stack particle system
	/// and placed card by the orientation's factor. The guards skip a call when the state already
	/// matches. For example, with a factor of 1.25 a vertical delta of 40 becomes 50 and the flag
	/// is set, so a second 1.25 call returns early.
	/// </summary>
	private void ResizeCards()
	{
		if (isCardsSizeIncreased && Constants.GetCardsScaleFactor(Screen.orientation) > 1f)
		{
			return;
		}
		if (!isCardsSizeIncreased && Constants.GetCardsScaleFactor(Screen.orientation) < 1f)
		{
			return;
		}
		// The constants are multiplied in place, so their values build up over successive calls;
		// the flag check keeps scaling and unscaling alternating.
		Constants.CARDS_STACK_POSITION_DELTA_HORIZONTAL *= Constants.GetCardsScaleFactor(Screen.orientation);
		Constants.CARDS_STACK_POSITION_DELTA_VERTICAL *= Constants.GetCardsScaleFactor(Screen.orientation);
		Constants.CARDS_STACK_POSITION_DELTA_VERTICAL_CLOSED *= Constants.GetCardsScaleFactor(Screen.orientation);
		foreach (CardsStack stack in CardsStack.Instance)
		{
			Technical.Instance.ResizeRectTransform(stack.Rect, Constants.GetCardsScaleFactor(Screen.orientation));
		}
		foreach (FinalStack stack in FinalStack.Instance)
		{
			Technical.Instance.ResizeRectTransform(stack.Rect, Constants.GetCardsScaleFactor(Screen.orientation));
			stack.particleSystem.transform.localScale *= Constants.GetCardsScaleFactor(Screen.orientation);
		}
		Technical.Instance.ResizeRectTransform(ClosedStack.Instance.Rect, Constants.GetCardsScaleFactor(Screen.orientation));
		Technical.Instance.ResizeRectTransform(OpenedStack.Instance.Rect, Constants.GetCardsScaleFactor(Screen.orientation));
		if (Game.state != Game.State.PreStart)
		{
			for (int i = 0; i < Card.cards.Length; i++)
			{
				Technical.Instance.ResizeRectTransform(Card.cards[i].rect, Constants.GetCardsScaleFactor(Screen.orientation));
			}
		}
		isCardsSizeIncreased = !isCardsSizeIncreased;
	}
	/// <summary>
	/// Runs every frame while AutoRotation is active. It switches the layout to portrait when the
	/// screen is landscape and the device is held upright or upside down, and to landscape in the
	/// reverse case. Each switch is followed by a 3-second pause.
	/// </summary>
	private IEnumerator OrientationChecker()
	{
		while (true)
		{
			if (Screen.orientation == ScreenOrientation.LandscapeLeft)
			{
				if (Input.deviceOrientation == DeviceOrientation.Portrait
				|| Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
				{
					SetOrientation(ScreenOrientation.Portrait);
					yield return new WaitForSeconds(3f);
					// Skips the portrait check in the same pass, since the screen has just become
					// portrait.
					continue;
				}
			}
			if (Screen.orientation == ScreenOrientation.Portrait)
			{
				if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft
				|| Input.deviceOrientation == DeviceOrientation.LandscapeRight)
				{
					SetOrientation(ScreenOrientation.LandscapeLeft);
					yield return new WaitForSeconds(3f);
				}
			}
			// One frame between polls when nothing changed.
			yield return null;
		}
	}
}
