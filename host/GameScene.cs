// Builds scene game as the editor would have saved it: the gameplay manager, Tom, the camera, the
// interface, the level with one object of each kind and the prefabs, with blank art.
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Order matters here: prefabs come first because the bullet and the player take references to
/// them, Tom comes before the level because the level reaches the weapon through the player, and
/// the interface links itself back into the manager.
/// </summary>
public static class GameScene
{
	public static void Build()
	{
		// Prefabs stay under an inactive holder, so that only their copies come alive.
		Transform prefabs = Obj("Prefabs", null, false).transform;
		// The plain popup is shared: the bullet and the player both get this same scoreText.
		GameObject scoreText = Popup("ScoreText", prefabs);
		// Four special popups and five coin explosions are made, and these arrays go straight to
		// the player.
		GameObject[] specialScoreText = new GameObject[4];
		for (int i = 0; i < specialScoreText.Length; i++)
		{
			specialScoreText[i] = Popup("ScoreTextSpecial" + i, prefabs);
		}
		GameObject[] coinExplosions = new GameObject[5];
		for (int i = 0; i < coinExplosions.Length; i++)
		{
			coinExplosions[i] = Obj("CoinExplosion" + i, prefabs);
		}
		// The bullet prefab is tagged PlanetaKill and has a body and a box collider. Its explosion
		// is another inactive prefab under the holder, and each hit it scores is worth 50 coins.
		TomBullet bullet = Add<TomBullet>("TomBullet", prefabs);
		bullet.tag = "PlanetaKill";
		bullet.gameObject.AddComponent<Rigidbody2D>();
		bullet.gameObject.AddComponent<BoxCollider2D>();
		bullet.explosion = Obj("BulletExplosion", prefabs);
		bullet.coinText = scoreText;
		bullet.coinsReward = 50;
		// The banana becomes the monkey's projectile through monkeyPrefab further down, and
		// carries its own throw sound.
		GameObject banana = Obj("Banana", prefabs);
		banana.tag = "PlanetaKill";
		banana.AddComponent<Rigidbody2D>();
		banana.AddComponent<CircleCollider2D>();
		Source(banana, Clip("BananaThrow"));

		GameObject managerObject = Obj("GameplayManager");
		// GameplayManager and LevelManager share one object, so a GetComponent call on that object
		// finds either one.
		GameplayManager gameplay = managerObject.AddComponent<GameplayManager>();
		LevelManager levelManager = managerObject.AddComponent<LevelManager>();
		gameplay.tutorialDelay = 2;
		// The scene opens in the TUTORIAL state with a two-second tutorialDelay.
		gameplay.state = GameplayManager.GameplayStates.TUTORIAL;
		gameplay.cameraSpeed = 1;
		// Curve(0, 0, 1, 1) is a straight line from (0,0) to (1,1), the identity on that range;
		// the same linear curve is used for most curve fields here.
		gameplay.menuCurveX = Curve(0, 0, 1, 1);
		gameplay.menuCurveY = Curve(0, 0, 1, 1);
		gameplay.menuDuration = 0.3f;
		gameplay.menuBackgroundAlpha = 0.7f;
		// Music loops over two clips, while death and win sounds have separate sources; the win
		// clip is three seconds long.
		gameplay.musicSource = Source(Obj("Music"));
		gameplay.musicSource.loop = true;
		gameplay.musicClips = Clips("GameMusic", 2);
		gameplay.planetSound = Clip("PlanetDeath", 1.5f);
		gameplay.otherSound = Clip("OtherDeath");
		gameplay.deathSound = Source(Obj("DeathSound"));
		gameplay.winSource = Source(Obj("WinSound"), Clip("Win", 3));
		gameplay.winPrewarm = 0.5f;

		// The camera scrolls up; the top and bottom edges ride along with it.
		CameraMovement camera = Add<CameraMovement>("Main Camera");
		gameplay.mainCamera = camera;
		// The edges sit 6 units above and 6 below the camera in its local space, so they move with
		// it. The top edge starts inactive and the bottom edge starts active.
		gameplay.topCollider = Obj("TopCollider", camera.transform, new Vector3(0, 6, 0));
		gameplay.topCollider.AddComponent<BoxCollider2D>();
		gameplay.topCollider.SetActive(false);
		gameplay.fuckingCollider = Obj("BottomCollider", camera.transform, new Vector3(0, -6, 0));
		gameplay.fuckingCollider.AddComponent<BoxCollider2D>();

		// The world canvas is handed to Tom and, through Tom, to the weapon as their worldCanvas.
		GameObject worldCanvas = Obj("WorldCanvas");
		gameplay.worldCanvas = worldCanvas;
		gameplay.startingCanvas = Obj("StartingCanvas", worldCanvas.transform);

		PlayerMovement player = Tom(gameplay, worldCanvas.transform, bullet.gameObject);
		// The popups and explosions are assigned after Tom returns, since they were built here
		// rather than inside Tom.
		player.scoreText = scoreText;
		player.specialScoreText = specialScoreText;
		player.extraCoinExplosions = coinExplosions;
		player.astronautExplosion = Obj("AstronautExplosion", prefabs);
		gameplay.player = player;
		// The manager reuses the player's voice source instead of getting one of its own.
		gameplay.tomSource = player.tomSource;

		// The level, bottom to top.
		Transform level = Obj("Level").transform;
		// Level objects are stacked by local height under Level; the checkpoint sits at y 1.
		gameplay.startCheckpoint = Obj("StartCheckpoint", level, new Vector3(0, 1, 0));
		// This only works because Tom has already set player.playerWeapon. The trigger is a plain
		// untagged box at y 2.
		player.playerWeapon.disableWeaponTrigger = Put<BoxCollider2D>("DisableWeaponTrigger", level, 2, "Untagged");
		// Collectibles are tagged Collect and placed every 2 units from y 4 to 16. Diamond reuses
		// Coin, and three differently named pickups reuse CoinExtra.
		Put<BoxCollider2D>("Coin", level, 4, "Collect").AddComponent<Coin>();
		Put<BoxCollider2D>("CoinExtra", level, 6, "Collect").AddComponent<CoinExtra>();
		Put<BoxCollider2D>("Astronaut", level, 8, "Collect").AddComponent<Astronaut>();
		Put<BoxCollider2D>("Diamond", level, 10, "Collect").AddComponent<Coin>();
		Put<BoxCollider2D>("SunrisePickup", level, 12, "Collect").AddComponent<CoinExtra>();
		Put<BoxCollider2D>("LittlePickup", level, 14, "Collect").AddComponent<CoinExtra>();
		Put<BoxCollider2D>("LittleCoin", level, 16, "Collect").AddComponent<CoinExtra>();

		// Hazards are tagged PlanetaKill and start at y 20, spaced 4 units apart. The planet
		// drifts in the direction (0.2, 0.1) and keeps its Animator for the level manager.
		GameObject planet = Put<CircleCollider2D>("Planet", level, 20, "PlanetaKill");
		planet.AddComponent<PlanetMovement>().direction = new Vector3(0.2f, 0.1f, 0);
		Animator planetAnim = planet.AddComponent<Animator>();
		Put<CircleCollider2D>("Sputnik", level, 24, "PlanetaKill");

		Missile missile = Put<BoxCollider2D>("Missile", level, 28, "PlanetaKill").AddComponent<Missile>();
		// coll is the box collider that Put has just added. The visual and explosion children are
		// empty objects under the missile.
		missile.coll = missile.GetComponent<Collider2D>();
		missile.curve = Curve(0, 0, 1, 1);
		missile.duration = 3;
		missile.delay = 3;
		missile.speed = new Vector2(0, -0.05f);
		missile.dieDuration = 1;
		missile.missile = Obj("missile", missile.transform);
		missile.explosion = Obj("explosion", missile.transform);
		missile.useAudio = true;
		missile.source = Source(missile.gameObject, Clip("MissileLaunch"));
		missile.manager = gameplay;

		// The popcorn gets its own body. Its explosion holds three pieces, each with a body and a
		// blank sprite.
		PopCorn popCorn = Put<CircleCollider2D>("PopCorn", level, 32, "PlanetaKill").AddComponent<PopCorn>();
		popCorn.coll = popCorn.GetComponent<Collider2D>();
		popCorn.rb = popCorn.gameObject.AddComponent<Rigidbody2D>();
		popCorn.speed = 3;
		popCorn.popSpeed = new Vector2(1, 0.2f);
		popCorn.duration = 8;
		popCorn.explosionDuration = 1;
		popCorn.corn = Obj("corn", popCorn.transform);
		popCorn.explosion = Obj("explosion", popCorn.transform);
		for (int i = 0; i < 3; i++)
		{
			GameObject piece = Obj("piece" + i, popCorn.explosion.transform);
			piece.AddComponent<Rigidbody2D>();
			piece.AddComponent<SpriteRenderer>().sprite = Blank();
		}

		Candy candy = Put<CircleCollider2D>("Candy_", level, 36, "PlanetaKill").AddComponent<Candy>();
		// Candy's Awake shows the candy child and hides the explosion, so both must be assigned
		// here before the object wakes.
		candy.coll = candy.GetComponent<Collider2D>();
		candy.candy = Obj("candy", candy.transform);
		candy.explosion = Obj("explosion", candy.transform);
		candy.explosionDuration = 1;

		// Only the Alien gets a script; Martian and Tie_ get just a tag and a collider.
		Put<BoxCollider2D>("Alien", level, 40, "PlanetaKill").AddComponent<Alien>();
		Put<BoxCollider2D>("Martian", level, 44, "PlanetaKill");
		Put<BoxCollider2D>("Tie_", level, 48, "PlanetaKill");

		// The monkey hides itself on Awake; its collider sits on a child.
		SpaceMonkey monkey = Obj("Monkey", level, new Vector3(2, 52, 0)).AddComponent<SpaceMonkey>();
		// The monkey throws the banana prefab from a pivot half a unit to its left, three shots
		// with a force of 3. Its halo starts inactive.
		monkey.anim = monkey.gameObject.AddComponent<Animator>();
		monkey.monkeyPrefab = banana;
		monkey.shotPivot = Obj("ShotPivot", monkey.transform, new Vector3(-0.5f, 0, 0)).transform;
		monkey.timer = 1;
		monkey.bulletForce = 3;
		monkey.shotsCount = 3;
		monkey.shotHalo = Obj("ShotHalo", monkey.transform, false);
		monkey.haloDelay = 0.2f;
		// The body collider is tagged Monkey at local y 0, which puts it at the monkey's height of
		// 52.
		Put<CircleCollider2D>("Monkey_Body", monkey.transform, 0, "Monkey");

		// The cup at y 100 is the highest point in the level.
		player.cupTrans = Obj("Cup", level, new Vector3(0, 100, 0)).transform;

		// The secret holder starts inactive. Its player pivot sits 2 units below the holder pivot
		// (198 against 200).
		GameObject secret = Obj("Secret", null, false);
		gameplay.secretPivotHolder = Obj("SecretPivotHolder", secret.transform, new Vector3(0, 200, 0)).transform;
		gameplay.secretPivotPlayer = Obj("SecretPivotPlayer", secret.transform, new Vector3(0, 198, 0)).transform;

		// The level manager gets both animators (planet, monkey), the inactive secret and the
		// level root.
		levelManager.animators = new[] { planetAnim, monkey.anim };
		levelManager.secretObject = secret;
		levelManager.levelObject = level.gameObject;

		// Built last; it links the interface and its panels into the manager in both directions.
		Interface(gameplay);
	}

	/// <summary>
	/// Tom is placed under a Player parent at y -2. The method returns the PlayerMovement with its
	/// body, sounds, skins, shields and weapon already wired.
	/// </summary>
	static PlayerMovement Tom(GameplayManager gameplay, Transform worldCanvas, GameObject bullet)
	{
		GameObject tom = Obj("Tom", Obj("Player").transform, new Vector3(0, -2, 0));
		PlayerMovement player = tom.AddComponent<PlayerMovement>();
		player.sensitivity = 1;
		player.backLerp = 2;
		player.moveLerp = 5;
		player.backSpeed = 0.5f;
		player.desktopSpeed = 3;
		// The chained assignment gives iOS and Android the same speed of 0.05.
		player.iosSpeed = player.androidSpeed = 0.05f;
		player.clampSpeed = 3;
		player.godDuration = 5;
		player.freezeTimeScale = 0.5f;
		player.maxDegrees = 15;
		player.rotateSpeed = 5;
		player.damageDuration = 0.1f;
		player.dieScale = 2;
		player.dieSpeed = 1;
		player.scaleDuration = 0.5f;
		player.scaleCurve = Curve(0, 0, 1, 1);
		player.littleScale = 0.5f;
		player.rb = tom.AddComponent<Rigidbody2D>();
		player.gameplay = gameplay;
		player.worldCanvas = worldCanvas;
		player.coinClips = Clips("Coin", 3);
		player.tomSounds = Clips("TomVoice", 5);
		// Four AudioSources sit on Tom's own object. The voice and coin sources have no clip; the
		// other two have fixed clips.
		player.tomSource = Source(tom);
		player.coinSource = Source(tom);
		player.miniatureSource = Source(tom, Clip("Miniature"));
		player.sputnikSource = Source(tom, Clip("Sputnik"));

		// The scale takes Tom from full size to zero over one second. It starts disabled so it
		// does not run until turned on.
		ScaleObject scale = tom.AddComponent<ScaleObject>();
		scale.curve = Curve(0, 0, 1, 1);
		scale.duration = 1;
		scale.startScale = Vector3.one;
		scale.endScale = Vector3.zero;
		scale.enabled = false;
		player.scalePlayer = scale;

		// One collider and one skin a skin; the colliders come before the shields.
		player.colliders = new Collider2D[6];
		player.skins = new GameObject[6];
		// The six colliders become Tom's first six children, ahead of TomVisual, the shields and
		// the weapon.
		for (int i = 0; i < 6; i++)
		{
			player.colliders[i] = Obj("TomCollider" + i, tom.transform).AddComponent<CircleCollider2D>();
		}
		player.tomVisual = Obj("TomVisual", tom.transform);
		// Skin i sits under TomVisual with an Animator and a blank sprite; index i matches
		// collider i and weapon element i.
		for (int i = 0; i < 6; i++)
		{
			player.skins[i] = Obj("Skin" + i, player.tomVisual.transform);
			player.skins[i].AddComponent<Animator>();
			player.skins[i].AddComponent<SpriteRenderer>().sprite = Blank();
		}
		// Both shields get an Animation playing shield_start (0.5 seconds) and their own circle
		// collider.
		player.shield = MakeShield("Shield", tom.transform);
		player.freezeShield = MakeShield("FreezeShield", tom.transform);

		// One cannon a skin: it slides from PositionA to PositionB; each child of the canon is a muzzle.
		Weapon weapon = Add<Weapon>("Weapon", tom.transform);
		weapon.bulletPrefab = bullet;
		weapon.motionCurve = Curve(0, 0, 1, 1);
		weapon.motionDuration = 0.5f;
		weapon.weaponSource = Source(weapon.gameObject, Clip("Shot", 0.3f));
		weapon.playerMovement = player;
		weapon.gameplayManager = gameplay;
		weapon.worldCanvas = worldCanvas;
		weapon.elements = new Weapon.WeaponElement[6];
		for (int i = 0; i < 6; i++)
		{
			// Each skin's cannon holder contains PositionA at its origin, PositionB 0.4 units up,
			// and a Base, then Canon, then muzzles chain.
			Transform trans = Obj("Weapon_Skin" + i, weapon.transform).transform;
			Obj("Weapon_PositionA", trans, Vector3.zero);
			Obj("Weapon_PositionB", trans, new Vector3(0, 0.4f, 0));
			Transform canon = Obj("Weapon_Canon", Obj("Weapon_Base", trans).transform).transform;
			// Skins 0 to 2 get one muzzle at x 0; skins 3 to 5 get two. For two muzzles, m = 0
			// gives 0 - 0.2 = -0.2 and m = 1 gives 0.4 - 0.2 = 0.2, both at y 0.3.
			for (int m = 0; m < (i < 3 ? 1 : 2); m++)
			{
				Obj("Weapon_Muzzle" + m, canon, new Vector3(m * 0.4f - (i < 3 ? 0 : 0.2f), 0.3f, 0));
			}
			// Every element fires at velocity (0, 8).
			weapon.elements[i] = new Weapon.WeaponElement { velocity = new Vector2(0, 8), weaponTrans = trans };
		}
		// weapon and playerWeapon point at the same cannon: one as an object, one as a component.
		player.weapon = weapon.gameObject;
		player.playerWeapon = weapon;
		return player;
	}

	static void Interface(GameplayManager gameplay)
	{
		InterfaceManager ui = Add<InterfaceManager>("Interface");
		Transform u = ui.transform;
		ui.gameplay = gameplay;
		gameplay.interfaceManager = ui;
		// The background image starts fully transparent.
		gameplay.menuBackgroundImage = Img("MenuBackground", u);
		gameplay.menuBackgroundImage.color = Color.clear;
		ui.tutorialObject = Obj("Tutorial", u);

		// HUD, pause, lose and win panels start inactive while the tutorial is shown; the buttons
		// are bare objects named with a Button suffix.
		ui.hudObject = Obj("HUD", u, false);
		ui.coinsText = Label("Coins", ui.hudObject.transform, "0");
		ui.shieldsText = Label("Shields", ui.hudObject.transform, "0");
		ui.freezesText = Label("Freezes", ui.hudObject.transform, "0");
		Buttons(ui.hudObject.transform, "Pause", "Shield", "Freeze", "Little");

		ui.pauseObject = Obj("Pause", u, false);
		// The manager keeps the pause and lose panel transforms, which are the interface's own
		// objects.
		gameplay.pauseTrans = ui.pauseObject.transform;
		Buttons(gameplay.pauseTrans, "Resume", "Restart", "Quit", "ResetStats");

		ui.loseObject = Obj("Lose", u, false);
		gameplay.loseTrans = ui.loseObject.transform;
		ui.loseCoinsText = Label("Coins", gameplay.loseTrans, "0");
		ui.watchAndWinButton = Obj("WatchAndWin", gameplay.loseTrans);
		Buttons(gameplay.loseTrans, "ShareAndWin", "Restart", "Quit", "HallOfFame");

		ui.winObject = Obj("Win", u, false);
		gameplay.playerNameText = Label("PlayerName", ui.winObject.transform);
		// The only entry in disableObjects is the win panel's share button.
		gameplay.disableObjects = new[] { Obj("ShareButton", ui.winObject.transform) };
		Buttons(ui.winObject.transform, "Restart", "Quit");

		// The five message objects start inactive.
		gameplay.deadStarMessage = Obj("DeadStarMessage", u, false);
		gameplay.deadBlueMessage = Obj("DeadBlueMessage", u, false);
		gameplay.deadRocksMessage = Obj("DeadRocksMessage", u, false);
		gameplay.deadAliensMessage = Obj("DeadAliensMessage", u, false);
		gameplay.collectCoinsMessage = Obj("CollectCoinsMessage", u, false);

		// Flash and fade start inactive; InterfaceManager turns each one on when it starts that
		// effect.
		ui.flashImage = Img("Flash", u, false);
		ui.flashDuration = 0.3f;
		ui.fadeImage = Img("Fade", u, false);
		ui.fadeDuration = 0.5f;
	}

	// A level object at height y with its tag and collider.
	static GameObject Put<C>(string name, Transform parent, float y, string tag) where C : Collider2D, new()
	{
		// Places the object at local (0, y, 0) under the parent, then sets the tag and adds one
		// collider of type C.
		GameObject go = Obj(name, parent, new Vector3(0, y, 0));
		go.tag = tag;
		go.AddComponent<C>();
		return go;
	}

	static GameObject Popup(string name, Transform parent)
	{
		// Each popup lives one second, shows a Text, has an empty Special child and plays its own
		// score sound.
		ScoreText popup = Add<ScoreText>(name, parent);
		popup.lifetime = 1;
		popup.text = popup.gameObject.AddComponent<Text>();
		popup.special = Obj("Special", popup.transform);
		Source(popup.gameObject, Clip("Score"));
		return popup.gameObject;
	}

	static Shield MakeShield(string name, Transform parent)
	{
		Shield shield = Add<Shield>(name, parent);
		shield.anim = shield.gameObject.AddComponent<Animation>();
		shield.anim.clip = Anim("shield_start", 0.5f);
		shield.gameObject.AddComponent<CircleCollider2D>();
		return shield;
	}

	static void Buttons(Transform parent, params string[] names)
	{
		foreach (string name in names)
		{
			Obj(name + "Button", parent);
		}
	}
}
