// Builds scene Menu as the editor would have saved it: MenuUI with its panels (the shop, the hall
// of fame and the code fields among them) and the menu's scenery, with blank art.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Build;

public static class MenuScene
{
	/// <summary>
	/// The canvas holds MenuUI and its panels; the stars, menu Tom, shooting star, planet, skin set
	/// and link are separate root objects.
	/// </summary>
	public static void Build()
	{
		GameObject canvas = Obj("Canvas");
		Transform c = canvas.transform;
		MenuUI menu = canvas.AddComponent<MenuUI>();

		// Three menu tracks play on one looping source.
		menu.musicClips = Clips("MenuMusic", 3);
		menu.musicSource = Source(Obj("Music"));
		menu.musicSource.loop = true;
		menu.fadeDuration = 0.5f;
		// The chained assignment makes both fields refer to one shared curve object.
		menu.menuCurveX = menu.menuCurveY = Curve(0, 0, 1, 1);
		menu.menuDuration = 0.3f;
		menu.menuBackgroundAlpha = 0.7f;
		// The background starts transparent; the fade image further down keeps the default color.
		Image background = Img("MenuBackground", c);
		background.color = Color.clear;
		menu.menuBackgroundImage = background;

		// The main menu, its buttons and the Facebook prompt.
		menu.defaultObject = Obj("Default", c);
		// The five menu buttons are bare objects under Buttons, inside Default.
		menu.buttons = Obj("Buttons", menu.defaultObject.transform);
		foreach (string button in new[] { "NewGame", "Story", "Options", "Shop", "HallOfFame" })
		{
			Obj(button + "Button", menu.buttons.transform);
		}
		menu.playerNameText = Label("PlayerName", menu.defaultObject.transform);
		// The Facebook prompt starts inactive, while the touch area is active.
		menu.facebookObject = Obj("FacebookPrompt", c, false);
		menu.touchObject = Obj("TouchArea", c);

		// Options: the three toggles, the language and the reset dialog.
		menu.optionsObject = Obj("Options", c, false);
		Transform options = menu.optionsObject.transform;
		// Each toggle gets On and Off children, both active when built.
		menu.soundToggle = Toggle("SoundToggle", options);
		menu.musicToggle = Toggle("MusicToggle", options);
		menu.leftHandedToggle = Toggle("LeftHandedToggle", options);
		menu.languageText = Label("Language", options);
		// The reset dialog and credits start inactive, like options, shop and leaderboard.
		menu.resetObject = Obj("Reset", c, false);
		menu.creditsObject = Obj("Credits", c, false);

		menu.shopObject = Obj("Shop", c, false);
		Shop(menu.shopObject.transform);
		menu.leaderboardObject = Obj("Leaderboard", c, false);
		Leaderboard(menu.leaderboardObject.transform);
		// optionsTrans lists its panels in a fixed order: options, shop, credits, then
		// leaderboard.
		menu.optionsTrans = new[] { options, menu.shopObject.transform, menu.creditsObject.transform, menu.leaderboardObject.transform };

		Image fade = Img("Fade", c);
		menu.fadeImage = fade;

		// The scenery.
		GameObject stars = Obj("Stars");
		// The pool's object has eight star children with empty renderers and three blank sprites
		// to pick from. Its alpha curve rises from 0 to 1 at half its time, then falls back to 0.
		for (int i = 0; i < 8; i++)
		{
			Obj("Star" + i, stars.transform).AddComponent<SpriteRenderer>();
		}
		StarsPool pool = stars.AddComponent<StarsPool>();
		pool.updateDuration = 0.1f;
		pool.durationRange = new Vector2(1, 3);
		pool.alphaCurve = Curve(0, 0, 0.5f, 1, 1, 0);
		pool.sprites = new[] { Blank(), Blank(), Blank() };
		// Only the star field is listed in dontDestroyObjects.
		menu.dontDestroyObjects = new[] { stars };

		GameObject tom = Obj("TomMenu");
		// The menu Tom has default and double clips of 3 seconds each. TomAnimation and MenuUI
		// share the one voice source.
		TomAnimation tomAnimation = tom.AddComponent<TomAnimation>();
		tomAnimation.anim = tom.AddComponent<Animator>();
		tomAnimation.clipDuration = 3;
		tomAnimation.limits = new Vector2(1, 2);
		tomAnimation.touchDuration = 0.5f;
		tomAnimation.defaultClip = Anim("TomMenu", 3);
		tomAnimation.doubleClip = Anim("TomMenuDouble", 3);
		tomAnimation.soundDelay = 0.2f;
		tomAnimation.source = menu.tomSource = Source(tom, Clip("TomVoice"));
		menu.tomObject = tom;

		// The shooting star has a duration of 5, a velocity of (3, -1) and its own body.
		ShootingStar shootingStar = Add<ShootingStar>("ShootingStar");
		shootingStar.duration = 5;
		shootingStar.velocity = new Vector2(3, -1);
		shootingStar.rb = shootingStar.gameObject.AddComponent<Rigidbody2D>();

		PlanetMovement planet = Add<PlanetMovement>("MenuPlanet");
		planet.direction = new Vector3(0.2f, 0.1f, 0);

		GameObject skins = Obj("PlayerSkin");
		// The six skin children are created before PlayerSkin is added, so they already exist when
		// the component is attached.
		for (int i = 0; i < 6; i++)
		{
			Obj("Skin" + i, skins.transform).AddComponent<SpriteRenderer>();
		}
		skins.AddComponent<PlayerSkin>();

		// The link takes its address from ProjectManager.fbFeedLink when the scene is built.
		Add<OpenURL>("WebLink").url = ProjectManager.fbFeedLink;
	}

	static ToggleElement Toggle(string name, Transform parent)
	{
		ToggleElement toggle = Add<ToggleElement>(name, parent);
		toggle.onObject = Obj("On", toggle.transform);
		toggle.offObject = Obj("Off", toggle.transform);
		return toggle;
	}

	static void Shop(Transform shop)
	{
		ShopUI ui = Add<ShopUI>("ShopUI", shop);
		// The shop animation curve rises to 0.2 at its midpoint and returns to 0.
		ui.animCurve = Curve(0, 0, 0.5f, 0.2f, 1, 0);
		ui.animDuration = 0.5f;
		ui.defaultScale = 1;
		ui.scoreLabel = Label("Coins", shop);
		// Each of the six skin rows has Root, Buy, Equip and Equipped objects, but the element
		// keeps only Root.
		ui.elements = new ShopUI.ShopElement[6];
		for (int i = 0; i < ui.elements.Length; i++)
		{
			Transform skin = Obj("Skin" + i, shop).transform;
			ui.elements[i] = new ShopUI.ShopElement { root = Obj("Root", skin).transform };
			Obj("BuyButton", skin);
			Obj("EquipButton", skin);
			Obj("EquippedButton", skin);
		}
		// Eleven product holders are created under the shop, separate from the price labels below.
		ui.others = new Transform[11];
		for (int i = 0; i < ui.others.Length; i++)
		{
			ui.others[i] = Obj("Product" + i, shop).transform;
		}
		ui.shieldPriceA = Label("ShieldPriceA", shop);
		ui.shieldPriceB = Label("ShieldPriceB", shop);
		ui.freezePrice = Label("FreezePrice", shop);
		ui.littlePrice = Label("LittlePrice", shop);
		ui.bulletsPrice = Label("BulletsPrice", shop);
		ui.japanPrice = Label("JapanPrice", shop);
		ui.camuPrice = Label("CamuPrice", shop);
		ui.tinyPrice = Label("TinyPrice", shop);
		ui.usaPrice = Label("UsaPrice", shop);
		ui.balloonPrice = Label("BalloonPrice", shop);
		ui.surprisePrice = Label("SurprisePrice", shop);
		ui.coinsLowPrice = Label("CoinsLowPrice", shop);
		ui.coinsNormalPrice = Label("CoinsNormalPrice", shop);
		ui.coinsHighPrice = Label("CoinsHighPrice", shop);
		ui.unlockAllPrice = Label("UnlockAllPrice", shop);
		ui.noAdsPrice = Label("NoAdsPrice", shop);
		ui.returniOS = Obj("ReturniOS", shop);
		ui.returnAndroid = Obj("ReturnAndroid", shop);

		// Both code fields get a Text child and a new, empty UnityEvent for codeSucess.
		iOSKeyboardField passCode = Add<iOSKeyboardField>("PassCode", shop);
		passCode.fieldText = Label("Text", passCode.transform);
		passCode.codeSucess = new UnityEvent();
		iOSKeyboardFieldName nameField = Add<iOSKeyboardFieldName>("NameField", shop);
		nameField.fieldText = Label("Text", nameField.transform);
		nameField.codeSucess = new UnityEvent();
	}

	static void Leaderboard(Transform panel)
	{
		// The hall holds two sets of five rows, one for scores and one for times, plus platform
		// objects for Android and iOS.
		HallOfFame hall = Add<HallOfFame>("HallOfFame", panel);
		hall.elements = Rows("ScoreRow", hall.transform);
		hall.timeElements = Rows("TimeRow", hall.transform);
		hall.androidObject = Obj("Android", hall.transform);
		hall.iosObject = Obj("iOS", hall.transform);
	}

	static HallOfFame.HallElement[] Rows(string name, Transform parent)
	{
		// Rows are numbered from 1, so i = 0 gives ScoreRow1. Each row has four labels (Pos, Name,
		// Score, Level), but only the row transform is stored.
		HallOfFame.HallElement[] rows = new HallOfFame.HallElement[5];
		for (int i = 0; i < rows.Length; i++)
		{
			Transform row = Obj(name + (i + 1), parent).transform;
			foreach (string part in new[] { "Pos", "Name", "Score", "Level" })
			{
				Label("GlobalLeaderboard_JustBar_" + part, row);
			}
			rows[i] = new HallOfFame.HallElement { root = row };
		}
		return rows;
	}
}
