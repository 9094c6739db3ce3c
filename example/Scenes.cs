// The scenes as the Unity editor would hold them, built in code: each scene's objects, components
// and the inspector fields that the scripts use, with the buttons bound as the scene binds them.
using System;
using AssemblyCSharp;
using com.playGenesis.VkUnityPlugin;
using UnityEngine;
using UnityEngine.UI;

// A button's onClick, as NGUI's or the UI's button calls it.
public class ClickBinding : MonoBehaviour
{
	/// <summary>
	/// Host.Click runs this through Engine.Run, but only while the object is active and its
	/// collider enabled. Scenes.Clickable sets it together with the Collider.
	/// </summary>
	public Action onClick;
}

public class Scenes
{
	/// <summary>
	/// Host.Start opens index 0. GPGSTest is not listed here but can still be built by name, for
	/// example with "scene GPGSTest".
	/// </summary>
	public static readonly string[] buildOrder = { "Splash", "MainMenu", "LevelMenu", "Game" };
	public string adServiceUrl;

	/// <summary>
	/// Host.Start hands this method to Engine.buildScene. A name not matched below throws
	/// ArgumentException.
	/// </summary>
	public void Build(string name)
	{
		switch (name)
		{
			case "Splash":
				Splash();
				break;
			case "MainMenu":
				// MainMenu gets no objects at all.
				break;
			case "LevelMenu":
				LevelMenu();
				break;
			case "Game":
				Game();
				break;
			case "GPGSTest":
				new GameObject("GoogleGPGSTest").AddComponent<GoogleGPGSTest>();
				break;
			default:
				throw new ArgumentException("No scene named " + name);
		}
	}

	void Splash()
	{
		MainCamera();
		StartSceneScript start = new GameObject("StartScene").AddComponent<StartSceneScript>();
		start.splashScreen = new GameObject("SplashScreen");
		// MusicManager keeps itself across loads, so only Splash builds it. If Splash is opened
		// again, the new copy destroys itself in Awake.
		GameObject music = new GameObject("MusicManager");
		music.AddComponent<AudioSource>();
		MusicManager sounds = music.AddComponent<MusicManager>();
		sounds.buttonSound = new AudioClip("button");
		sounds.bombExplodeSound = new AudioClip("bombExplode");
		sounds.levelCompleteSound = new AudioClip("levelComplete");
		sounds.levelFailedSound = new AudioClip("levelFailed");
		sounds.bombIncreaseSound = new AudioClip("bombIncrease");
		SDKAPiManager ads = new GameObject("SDKAPiManager").AddComponent<SDKAPiManager>();
		ads.domainWebServiceUrl = adServiceUrl + "/api/Values";
		ads.ApplicationId = "5e0f8a1b-9c2d-4e3f-8a4b-1c2d3e4f5a60";
		ads.appConfig = new ApplicationsConfig();
	}

	void LevelMenu()
	{
		GameObject view = new GameObject("ScrollView");
		// Horizontal paging only.
		view.AddComponent<ScrollRect>().vertical = false;
		ScrollViewScript scroll = view.AddComponent<ScrollViewScript>();
		// Six pages. Host.Drag divides a swipe by (screens - 1) times the screen width.
		scroll.screens = 6;
		scroll.nextButton = new GameObject("NextPageArrow");
		scroll.previousButton = new GameObject("PreviousPageArrow");
		// Hidden because the view starts on the first page.
		scroll.previousButton.SetActive(false);
		scroll.pageButtons = new GameObject[scroll.screens];
		for (int i = 0; i < scroll.screens; i++)
		{
			scroll.pageButtons[i] = Make("PageDot" + (i + 1), view);
			// Only the first dot is white, marking page one as current.
			scroll.pageButtons[i].AddComponent<Image>().sprite = Resources.Load(i == 0 ? "whitecircle" : "graycircle", typeof(Sprite)) as Sprite;
		}
		// Builds 150 buttons, Level1 to Level150. Each levelIndex is zero-based while its label is
		// one-based, so Level1 has index 0 and text "1".
		for (int i = 0; i < 150; i++)
		{
			ButtonScript level = Make("Level" + (i + 1), view).AddComponent<ButtonScript>();
			level.levelIndex = i;
			level.background = level.gameObject.AddComponent<Image>();
			level.buttonLabel = Make("Label", level.gameObject).AddComponent<Text>();
			level.buttonLabel.text = (i + 1).ToString();
			// The binding sits on the ButtonScript's own object, so "click Level7" reaches it.
			Clickable(level.gameObject, level.OnClick);
		}
		ButtonsHandler handler = new GameObject("ButtonsHandler").AddComponent<ButtonsHandler>();
		Button("Back", null, handler.GoBack);
	}

	void Game()
	{
		// GameController lives on the main camera object.
		GameController game = MainCamera().AddComponent<GameController>();
		ButtonsHandler handler = new GameObject("ButtonsHandler").AddComponent<ButtonsHandler>();
		handler.gameController = game;
		GameObject hud = new GameObject("Hud");
		// HUD labels start empty.
		game.levelValue = Label("LevelLabel", hud, "");
		game.movesCount = Label("MovesLabel", hud, "");
		game.currentScore = Label("ScoreLabel", hud, "");
		game.target = Label("TargetLabel", hud, "");

		game.topButton = new GameObject("TopButtons");
		game.bottomButton = new GameObject("BottomButtons");
		Button("Back", game.topButton, handler.GoBack);
		Button("GameCenterButton", game.topButton, handler.GameCenter);
		// InfoIcon is made as a child of the DailyBonusButton object that Button returns.
		game.InfoIcon = Make("InfoIcon", Button("DailyBonusButton", game.topButton, handler.OpenDailyBonusView));
		game.rateButton = Button("RateButton", game.bottomButton, handler.Rate);
		SocialMedia social = new GameObject("SocialMedia").AddComponent<SocialMedia>();
		social.vkapi = social.gameObject.AddComponent<VkApi>();
		social.gameController = game;
		social.debugLabel = Label("SocialDebugLabel", null, "");
		game.socialMedia = social;
		game.socialButton = Button("SocialButton", game.bottomButton, delegate { social.LikeUs(); });
		game.facebookLike = Make("FacebookLike", game.socialButton);
		game.vkontakeLike = Make("VkontakteLike", game.socialButton);
		// Only the Facebook like mark shows at first.
		game.vkontakeLike.SetActive(false);

		GameObject bomb = Make("BombButton", game.bottomButton);
		bomb.tag = "BombButton";
		bomb.AddComponent<UITexture>();
		bomb.AddComponent<Animator>();
		bomb.AddComponent<AudioSource>().clip = new AudioClip("bombArmed");
		BombButtonScript bombScript = bomb.AddComponent<BombButtonScript>();
		// Clickable returns the bomb object, and its collider becomes a 0.16-unit box around world
		// point (1.1, -3.2).
		Clickable(bomb, bombScript.OnClick).collider.bounds = new Bounds(new Vector3(1.1f, -3.2f, 0), new Vector3(0.16f, 0.16f, 0));
		bombScript.gameController = game;
		// The bomb count label is a child of the bomb object, so it shares its active state.
		bombScript.bombCount = Label("BombCount", bomb, "");
		bombScript.bombCount.gameObject.AddComponent<Animator>();
		game.bombButton = bomb;
		game.bombButtonText = bombScript.bombCount;
		social.bombScript = bombScript;

		game.gameContainer = new GameObject("GameContainer");
		game.lineContainer = new GameObject("LineContainer");
		game.blackMask = new GameObject("BlackMask");
		// The black mask starts hidden.
		game.blackMask.SetActive(false);
		game.circle = CirclePrefab();
		game.line = new GameObject("Line");
		game.line.AddComponent<LineRenderer>();
		Engine.Prefab(game.line);
		// Ten connection clips, connection1 to connection10.
		game.connectionSounds = new AudioClip[10];
		for (int i = 0; i < game.connectionSounds.Length; i++)
			game.connectionSounds[i] = new AudioClip("connection" + (i + 1));

		// The handler keeps the LevelCompleteScript itself, while GameController gets only its
		// object. LevelFinishView gives the controller its object alone.
		handler.levelCompleteScript = ResultView("LevelCompleteView", handler);
		game.levelCompleteView = handler.levelCompleteScript.gameObject;
		game.levelFinishView = ResultView("LevelFinishView", handler).gameObject;
		game.tutorialView = TutorialView(game, bombScript).gameObject;
		game.dailyBonusView = DailyBonusView(game, handler, bombScript);
		handler.dailyBonusView = game.dailyBonusView;
	}

	static GameObject CirclePrefab()
	{
		GameObject circle = new GameObject("Circle");
		CircleScript script = circle.AddComponent<CircleScript>();
		script.sprRenderer = circle.AddComponent<SpriteRenderer>();
		script.speed = 10;
		script.circleColor = CircleColor.Blue;
		// The circle's collider radius is 0.25 units.
		circle.AddComponent<CircleCollider2D>().radius = 0.25f;
		circle.AddComponent<Animator>();
		Engine.Prefab(circle);
		return circle;
	}

	static LevelCompleteScript ResultView(string name, ButtonsHandler handler)
	{
		LevelCompleteScript view = new GameObject(name).AddComponent<LevelCompleteScript>();
		// Names follow the view, for example LevelCompleteViewLevel.
		view.levelLabel = Label(name + "Level", view.gameObject, "");
		// Both result views have buttons named Next, Replay and Menu. Host.Click reaches only
		// those in the view that is active, because IsButton needs activeInHierarchy.
		view.nextButton = Button("Next", view.gameObject, handler.OpenNextLevel);
		Button("Replay", view.gameObject, handler.OpenGame);
		Button("Menu", view.gameObject, handler.GoMainMenu);
		// Stays hidden until LoadView activates it.
		view.gameObject.SetActive(false);
		return view;
	}

	static TutorialController TutorialView(GameController game, BombButtonScript bombScript)
	{
		TutorialController tutorial = new GameObject("TutorialView").AddComponent<TutorialController>();
		GameObject view = tutorial.gameObject;
		tutorial.gameController = game;
		// The UIRoot's active height is set to the current screen height.
		tutorial.rootContaer = new GameObject("UIRoot").AddComponent<UIRoot>();
		tutorial.rootContaer.activeHeight = Screen.height;
		tutorial.transparentView = new GameObject("TutorialTransparentView");
		tutorial.transparentView.SetActive(false);
		tutorial.bombButton = bombScript.gameObject;
		tutorial.bombText = bombScript.bombCount;
		tutorial.topMessagePanel = Make("TopMessagePanel", view);
		tutorial.tutorialTopPanel = Make("TutorialTopPanel", tutorial.topMessagePanel);
		tutorial.tutorialTopBadge = Make("TutorialBadge", tutorial.tutorialTopPanel);
		tutorial.tutorialTopBadge.AddComponent<UITexture>();
		tutorial.message = Label("TutorialMessage", tutorial.tutorialTopPanel, "");
		tutorial.tutorialTopView = Make("TutorialTopView", view);
		tutorial.tutorialBottomView = Make("TutorialBottomView", view);
		tutorial.tutorialBottomLargeView = Make("TutorialBottomLargeView", view);
		tutorial.hand = Make("Hand", view);
		SpriteRenderer hand = tutorial.hand.AddComponent<SpriteRenderer>();
		Texture2D handArt = new Texture2D(40, 60);
		handArt.name = "hand";
		// At 100 pixels per unit with a centred pivot, the 40 by 60 hand covers 0.4 by 0.6 world
		// units.
		hand.sprite = Sprite.Create(handArt, new Rect(0, 0, 40, 60), new Vector2(0.5f, 0.5f), 100);
		hand.sortingOrder = 6;
		tutorial.skipButton = Button("Skip", view, tutorial.SkipClick);
		// The whole tutorial starts hidden, so Show skips its hand sprite and Skip button until it
		// is activated.
		view.SetActive(false);
		return tutorial;
	}

	static DailyBonusScript DailyBonusView(GameController game, ButtonsHandler handler, BombButtonScript bombScript)
	{
		DailyBonusScript daily = new GameObject("DailyBonusView").AddComponent<DailyBonusScript>();
		GameObject view = daily.gameObject;
		daily.gameController = game;
		daily.bombScript = bombScript;
		daily.socialMedia = game.socialMedia;
		daily.infoIcon = game.InfoIcon;
		daily.transparentView = new GameObject("DailyBonusTransparentView");
		daily.transparentView.SetActive(false);
		// Six days, each with a parallel set of arrays indexed by day minus one.
		daily.dayButtons = new GameObject[6];
		daily.bombButtons = new GameObject[6];
		daily.dayCountTexts = new GameObject[6];
		daily.expiredTexts = new GameObject[6];
		daily.multiplyTexts = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			string day = (i + 1).ToString();
			// All six day buttons share DayButtonClick.
			GameObject button = Button("Day" + day, view, daily.DayButtonClick);
			Make("ExpiredMark" + day, button).AddComponent<UITexture>();
			button.AddComponent<UITexture>();
			daily.dayButtons[i] = button;
			daily.dayCountTexts[i] = Label("DayCount" + day, button, "DAY " + day).gameObject;
			daily.multiplyTexts[i] = Label("Multiply" + day, button, "x").gameObject;
			// The amount label sits under the multiply label: day 3 shows "x" with a child "3".
			Label("BombAmount" + day, daily.multiplyTexts[i], day);
			daily.bombButtons[i] = Make("Bomb" + day, button);
			daily.bombButtons[i].AddComponent<UITexture>();
			daily.expiredTexts[i] = Label("Expired" + day, button, "EXPIRED").gameObject;
		}
		daily.SocialButton = Button("DailyBonusSocialButton", view, daily.SocialButtonClick);
		daily.facebookLike = Make("DailyBonusFacebookLike", daily.SocialButton);
		daily.vkontakeLike = Make("DailyBonusVkontakteLike", daily.SocialButton);
		daily.vkontakeLike.SetActive(false);
		Button("CloseDailyBonus", view, handler.CloseDailyBonusView);
		Label("DailyBonusLabel", view, "DAILY BONUS").gameObject.AddComponent<DailyBonusLabelScript>();
		// The daily bonus view starts hidden.
		view.SetActive(false);
		return daily;
	}

	static GameObject MainCamera()
	{
		GameObject main = new GameObject("Main Camera");
		main.tag = "MainCamera";
		// The camera is placed at z -10, in front of objects at z 0.
		main.transform.position = new Vector3(0, 0, -10);
		main.AddComponent<Camera>();
		return main;
	}

	static GameObject Make(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		// With a null parent the object stays at the root.
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		return go;
	}

	static UILabel Label(string name, GameObject parent, string text)
	{
		UILabel label = Make(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static GameObject Button(string name, GameObject parent, Action onClick)
	{
		return Clickable(Make(name, parent), onClick);
	}

	static GameObject Clickable(GameObject go, Action onClick)
	{
		// The Collider is added so that IsButton's collider.enabled check has something to read.
		go.AddComponent<Collider>();
		go.AddComponent<ClickBinding>().onClick = onClick;
		return go;
	}
}
