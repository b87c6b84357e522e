// The scene, built in code as Unity's editor would hold it: the canvas with UI and its menus,
// the popups, the managers and the prefabs, with every field the scripts read. Sprites, sounds
// and links are blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Build runs once; Program then reads sliderChanged, buttons and prefabs to route commands and to
/// keep templates out of its searches.
/// </summary>
public static class Scene
{
	// What each slider's value-changed event calls, as the scene wires it.
	public static Dictionary<string, Action> sliderChanged = new Dictionary<string, Action>();
	// What a tap on a button calls, by the component that the button's click is wired to.
	public static Dictionary<Type, Action<Component>> buttons = new Dictionary<Type, Action<Component>>
	{
		[typeof(ShopElement)] = element => ((ShopElement)element).ChooseElement(),
	};

	static GameObject Node(string name, GameObject parent, float x = 0, float y = 0)
	{
		// The position is set on the RectTransform fetched from the new object, so every node made
		// here must have one from the moment it is created.
		var g = new GameObject(name);
		// With no parent the object stays a root.
		if (parent) g.transform.SetParent(parent.transform);
		g.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
		return g;
	}

	static T Add<T>(string name, GameObject parent, float x = 0, float y = 0) where T : Component
	{
		// Only the added component is returned; its node is reached through its gameObject.
		return Node(name, parent, x, y).AddComponent<T>();
	}

	static Text Label(string name, GameObject parent, float x = 0, float y = 0)
	{
		return Add<Text>(name, parent, x, y);
	}

	static Sprite Blank(string name)
	{
		// Every placeholder is the same 1x1 sprite at pixels-per-unit 1, and only the name
		// differs, which is what Program's screen command prints in brackets.
		Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 1);
		sprite.name = name;
		return sprite;
	}

	// Sets a field the inspector would, private serialized ones included.
	static void Set(object target, string field, object value)
	{
		// GetField returns null when no instance field has that name, so a misspelt name throws
		// here.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	static void Stack<T>(GameObject board, string name, Vector2 portrait, Vector2 landscape) where T : CardsStack
	{
		// The portrait position doubles as the starting anchored position, and the 90x130 size
		// matches the card template.
		T stack = Add<T>(name, board, portrait.x, portrait.y);
		stack.GetComponent<RectTransform>().sizeDelta = new Vector2(90, 130);
		stack.rectPositionPortrait = portrait;
		stack.rectPositionAlbum = landscape;
		// Only foundations get a Particles child, which Card.Move plays when foundation moves come
		// in a series.
		if (stack is FinalStack final)
			final.particleSystem = Add<ParticleSystem>("Particles", stack.gameObject);
	}

	public static void Build()
	{
		// Templates are built first so their children can be looked up by name, and the canvas and
		// managers stay inactive until every field below is set.
		GameObject prefabs = BuildPrefabs();
		var canvasObject = new GameObject("Canvas");
		canvasObject.SetActive(false);
		var managers = new GameObject("Managers");
		managers.SetActive(false);
		var camera = new GameObject("MainCamera");

		// The menus in UI.Menu's order.
		string[] names = Enum.GetNames(typeof(UI.Menu));
		// menus[i] is named after UI.Menu's i-th name, so the fixed indexes used below (0 Main, 1
		// Game, 2 Settings, 4 Shop and so on) rest on that enum's order.
		var menus = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++)
			menus[i] = Node(names[i], canvasObject);
		UI ui = canvasObject.AddComponent<UI>();
		ui.canvas = canvasObject.AddComponent<Canvas>();
		ui.menus = menus;
		var coins = new List<Text>();

		// Main
		menus[0].AddComponent<MainMenu>();

		// Game: background, board and stacks
		Game game = managers.AddComponent<CoroutinesManager>().gameObject.AddComponent<Technical>().gameObject.AddComponent<GameData>()
			.gameObject.AddComponent<GameLogic>().gameObject.AddComponent<Game>();
		game.background = Add<Image>("Background", menus[1]);
		// The managers object also carries CoroutinesManager, Technical, GameData and GameLogic,
		// added in that order before Game.
		GameObject board = Node("Board", menus[1]);
		// Seven columns: in portrait 100 apart from x -300 to 300 at y 300, and in landscape 120
		// apart from -300 to 420 at y 350.
		for (int i = 0; i < 7; i++)
			Stack<CardsStack>(board, "CardsStack" + (i + 1), new Vector2(-300 + 100 * i, 300), new Vector2(-300 + 120 * i, 350));
		// In portrait the foundations form a row at y 500 from x -300 to 0, and in landscape a
		// column at x 500 from y 450 down to 0.
		for (int i = 0; i < 4; i++)
			Stack<FinalStack>(board, "FinalStack" + (i + 1), new Vector2(-300 + 100 * i, 500), new Vector2(500, 450 - 150 * i));
		// The waste and stock share the foundations' portrait row at x 200 and 300, and in
		// landscape both sit at x -500.
		Stack<OpenedStack>(board, "OpenedStack", new Vector2(200, 500), new Vector2(-500, 300));
		Stack<ClosedStack>(board, "ClosedStack", new Vector2(300, 500), new Vector2(-500, 450));
		// Each Coins label goes into coins, which becomes GameData.coinsOutputs at the end.
		coins.Add(Label("Coins", menus[1], 0, 650));
		game.cardPrefab = prefabs.transform.Find("Card").gameObject;

		// Settings
		Settings settings = menus[2].AddComponent<Settings>();
		settings.isLeftHandModeText = Label("LeftHandModeText", menus[2], 0, 100);
		settings.isDrawThreeText = Label("DrawThreeText", menus[2], 0, 0);
		settings.isVegasModeText = Label("VegasModeText", menus[2], 0, -100);
		settings.orientationText = Label("OrientationText", menus[2], 0, -200);
		settings.orientationText.text = "Orientation: Portrait";
		// The close-video button hangs from the canvas rather than from the Settings menu, and
		// starts hidden.
		settings.closeVideoButton = Node("CloseVideoButton", canvasObject, 0, 600);
		settings.closeVideoButton.SetActive(false);
		settings.mainCamera = camera;

		// Shop
		Shop shop = menus[4].AddComponent<Shop>();
		shop.titleText = Label("Title", menus[4], 0, 600);
		// The elements parent is 1000 wide and 250 high, and its list starts empty.
		shop.elementsParent = Node("Elements", menus[4]).GetComponent<RectTransform>();
		shop.elementsParent.sizeDelta = new Vector2(1000, 250);
		shop.elements = new List<ShopElement>();
		shop.elementPrefab = prefabs.transform.Find("ShopElement").gameObject;
		shop.shopElementShadowPrefab = prefabs.transform.Find("ShopElementShadow").gameObject;
		coins.Add(Label("Coins", menus[4], 0, 650));

		// DailyChallenge: the preview and the calendar of 31 days
		Daily daily = menus[5].AddComponent<Daily>();
		daily.dateText = Label("DateText", menus[5], 0, 600);
		daily.isSolvedText = Label("SolvedText", menus[5], 0, 550);
		daily.crownsAllTimeText = Label("CrownsAllTime", menus[5], -200, 650);
		daily.crownsMonthText = Label("CrownsMonth", menus[5], 200, 650);
		Calendar calendar = menus[5].AddComponent<Calendar>();
		// The 31 cells cover the longest month. For example, day 9 (i = 8) sits at x -300 + 100 *
		// 1 = -200 and y 400 - 100 * 1 = 300, seven days to a row.
		calendar.days = new Day[31];
		// All days share this array, indexed by Day.Mode as Day, Win and Crown.
		Sprite[] modeSprites = { Blank("Day"), Blank("Win"), Blank("Crown") };
		for (int i = 0; i < 31; i++)
		{
			Day day = Add<Image>("Day" + (i + 1), menus[5], -300 + 100 * (i % 7), 400 - 100 * (i / 7)).gameObject.AddComponent<Day>();
			day.image = day.GetComponent<Image>();
			day.image.sprite = modeSprites[0];
			day.modeSprites = modeSprites;
			day.numberText = Label("Number", day.gameObject);
			calendar.days[i] = day;
		}

		// Winning
		Winning winning = menus[6].AddComponent<Winning>();
		winning.winningSlider = Add<Slider>("WinningSlider", menus[6], 0, 100);
		winning.ComplexitySlider = Add<Slider>("ComplexitySlider", menus[6], 0, -100);
		winning.winningText = Label("WinningText", menus[6], 0, 150);
		winning.complexityText = Label("ComplexityText", menus[6], 0, -50);
		// Program's set command changes the slider's value and then calls the action stored under
		// its object name.
		sliderChanged["WinningSlider"] = winning.WinningDealChanged;
		sliderChanged["ComplexitySlider"] = winning.ComplexityChanged;

		// DailyBonus: seven boxes, each with its coins
		DailyBonus bonus = menus[7].AddComponent<DailyBonus>();
		bonus.boxDefaultSprite = Blank("BoxDefault");
		bonus.boxShadowSprite = Blank("BoxShadow");
		bonus.boxUnlockedSprite = Blank("BoxUnlocked");
		bonus.coinsUnlockedSprite = Blank("CoinsUnlocked");
		bonus.boxes = new Image[7];
		// Seven boxes 100 apart from x -300 to 300, each 100x100, starting on the default sprite
		// and holding a CoinsImage child.
		for (int i = 0; i < 7; i++)
		{
			bonus.boxes[i] = Add<Image>("Box" + (i + 1), menus[7], -300 + 100 * i, 0);
			bonus.boxes[i].sprite = bonus.boxDefaultSprite;
			bonus.boxes[i].rectTransform.sizeDelta = new Vector2(100, 100);
			Add<Image>("CoinsImage", bonus.boxes[i].gameObject).sprite = Blank("Coins");
		}
		// The coin shower hangs from the canvas, outside the DailyBonus menu, and starts hidden.
		bonus.coinsShower = Add<ParticleSystem>("CoinsShower", canvasObject);
		bonus.coinsShower.gameObject.SetActive(false);

		// CoinsMenu, Info, InfoPage, Trophy, Statistic
		menus[8].AddComponent<CoinsMenu>();
		coins.Add(Label("Coins", menus[8]));
		Info info = menus[9].AddComponent<Info>();
		info.links = new[] { "about:blank", "about:blank", "about:blank" };
		// The full text sits on the menu after Info's, index 10.
		info.fullInfoText = Label("FullInfoText", menus[10]);
		TrophyPanel trophy = menus[11].AddComponent<TrophyPanel>();
		trophy.scoreText = Label("ScoreText", menus[11], 0, 100);
		trophy.timeText = Label("TimeText", menus[11], 0, 0);
		trophy.stepsText = Label("StepsText", menus[11], 0, -100);
		StatisticPanel statistic = menus[12].AddComponent<StatisticPanel>();
		statistic.wonText = Label("WonText", menus[12], 0, 200);
		statistic.lostText = Label("LostText", menus[12], 0, 100);
		statistic.scoreBestText = Label("ScoreBestText", menus[12], 0, 0);
		statistic.stepsBestText = Label("StepsBestText", menus[12], 0, -100);
		statistic.timeBestText = Label("TimeBestText", menus[12], 0, -200);

		// The finish popup with its rockets, and the auto popup
		FinishPopUp finish = Add<FinishPopUp>("FinishPopUp", canvasObject);
		// The finish popup is a canvas child outside the menus, kept by UI and hidden until
		// needed.
		ui.finishPopUp = finish.gameObject;
		finish.winSprite = Blank("Win");
		finish.lossSprite = Blank("Loss");
		finish.popUpImage = Add<Image>("PopUp", finish.gameObject);
		GameObject popUp = finish.popUpImage.gameObject;
		// The labels form two columns on the popup image: current values at x -100 and best values
		// at x 100, in rows at y 100, 0 and -100.
		finish.winningDealText = Label("WinningDealText", popUp, 0, 200);
		finish.scoreText = Label("ScoreText", popUp, -100, 100);
		finish.stepsText = Label("StepsText", popUp, -100, 0);
		finish.timeText = Label("TimeText", popUp, -100, -100);
		finish.scoreBestText = Label("ScoreBestText", popUp, 100, 100);
		finish.stepsBestText = Label("StepsBestText", popUp, 100, 0);
		finish.timeBestText = Label("TimeBestText", popUp, 100, -100);
		// Three rockets at x -300, 0 and 300, all at y -400.
		for (int i = 0; i < 3; i++)
			Add<ParticleSystem>("Rocket" + (i + 1), finish.gameObject, -300 + 300 * i, -400).gameObject.AddComponent<Rocket>();
		finish.gameObject.SetActive(false);
		ui.autoPopUp = Node("AutoPopUp", canvasObject, 0, -700);

		// The managers after the menus, so that the menus start first
		managers.AddComponent<Network>();
		Prefabs prefabsScript = managers.AddComponent<Prefabs>();
		// These are the two template roots from BuildPrefabs, sword first.
		prefabsScript.animationManagers = new[] { prefabs.transform.Find("SwordAnimation").gameObject, prefabs.transform.Find("PackmanAnimation").gameObject };
		prefabsScript.networkPopUpPrefab = prefabs.transform.Find("NetworkPopUp").gameObject;
		prefabsScript.popupPrefab = prefabs.transform.Find("Popup").gameObject;
		prefabsScript.videoCamera = prefabs.transform.Find("VideoCamera").gameObject;
		managers.AddComponent<FirebaseDatabaseScript>();
		MusicManager music = managers.AddComponent<MusicManager>();
		music.audioSource = managers.AddComponent<AudioSource>();
		// Two clips, named CoinsShower and GameLost, in that order.
		music.sfxClips = new[] { new AudioClip { name = "CoinsShower" }, new AudioClip { name = "GameLost" } };
		GameData gameData = managers.GetComponent<GameData>();
		// The labels are from Game, Shop and CoinsMenu, in that order.
		gameData.coinsOutputs = coins.ToArray();

		// Both roots are switched on only now, once every field above is set.
		canvasObject.SetActive(true);
		managers.SetActive(true);
	}

	/// <summary>
	/// The inactive root of all templates; Program.All leaves it out, so commands never reach a
	/// template's objects.
	/// </summary>
	public static GameObject prefabs;

	static GameObject BuildPrefabs()
	{
		prefabs = new GameObject("Prefabs");
		// Kept inactive so no template shows on screen.
		prefabs.SetActive(false);

		Card card = Add<Image>("Card", prefabs).gameObject.AddComponent<Card>();
		card.GetComponent<RectTransform>().sizeDelta = new Vector2(90, 130);
		// The Back child starts on the CardBack sprite, and Card.Awake swaps in the chosen back
		// once one has been set.
		card.backImage = Add<Image>("Back", card.gameObject);
		card.backImage.sprite = Blank("CardBack");

		// Two win animations over a few cards: one moved by code, one a timeline
		string[] animations = { "SwordAnimation", "PackmanAnimation" };
		for (int a = 0; a < 2; a++)
		{
			CardsAnimationManager manager = Add<CardsAnimationManager>(animations[a], prefabs);
			var cards = new CardAnimated[4];
			// Four cards at x -150, -50, 50 and 150, each with a Rigidbody2D and CardAnimated.
			for (int i = 0; i < cards.Length; i++)
			{
				GameObject animated = Add<Image>("AnimatedCard" + (i + 1), manager.gameObject, -150 + 100 * i, 0).gameObject;
				animated.AddComponent<Rigidbody2D>();
				cards[i] = animated.AddComponent<CardAnimated>();
			}
			// cards and type are set through Set, which also reaches non-public fields.
			Set(manager, "cards", cards);
			Set(manager, "type", a == 0 ? CardsAnimationManager.Type.Sword : CardsAnimationManager.Type.Packman);
			// Only the Packman animation (a == 1) gets a PlayableDirector.
			if (a == 1) manager.gameObject.AddComponent<PlayableDirector>();
		}

		NetworkPopUp networkPopUp = Add<NetworkPopUp>("NetworkPopUp", prefabs);
		networkPopUp.messageText = Label("Message", networkPopUp.gameObject);

		Popup popup = Add<Popup>("Popup", prefabs);
		popup.messageText = Label("Message", popup.gameObject, 0, 50);
		// The message sits above at y 50, and a Button child holding the button's Text sits below
		// at y -50.
		popup.buttonText = Label("Text", Node("Button", popup.gameObject, 0, -50));

		ShopElement element = Add<ShopElement>("ShopElement", prefabs);
		// The element's own object carries its Image, with the coin icon and the cost text side by
		// side at y -90.
		element.image = element.gameObject.AddComponent<Image>();
		element.coinImage = Add<Image>("CoinImage", element.gameObject, -30, -90);
		element.coinImage.sprite = Blank("Coin");
		element.costText = Label("Cost", element.gameObject, 30, -90);
		// The shadow template is a plain image with no script.
		Add<Image>("ShopElementShadow", prefabs).sprite = Blank("Shadow");

		VideoPlayer video = Add<VideoPlayer>("VideoCamera", prefabs);
		VideoWithAudio videoSound = video.gameObject.AddComponent<VideoWithAudio>();
		// VideoWithAudio is linked to the VideoPlayer and to an AudioSource on the same object,
		// and Prefabs keeps the root as videoCamera.
		videoSound.videoPlayer = video;
		videoSound.audioSource = video.gameObject.AddComponent<AudioSource>();
		return prefabs;
	}
}
