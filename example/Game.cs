// The start: it does the Unity host's part. It builds the scene "Game" from placeholders, as Unity's scene file
// would (no art: a sprite is a blank renderer, a sound clip a name and a length; units are pixels), then runs the
// frame loop on the keys typed on standard input and prints a status line after each line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs a small platformer scene headlessly, driven by text commands. Main makes
/// Application.quitting stop its loop. Start sets gravity, registers Build as the builder of scene
/// "Game" and then loads it. Each line read from standard input goes through Play, which turns its
/// words into menu presses and held input, steps Host.Frame and returns the Status line that Main
/// prints. Build creates every object in code and stores the references the scripts need, using the
/// small factories Obj, Box, Clip, Source, Animate, Screen and Item; it also sets player and
/// mainCamera, which Status reads.
/// </summary>
public static class Game
{
	public static Player player;

	private static Camera mainCamera;
	private static bool quit;

	/// <summary>
	/// Maps command words to input button names; any other word is ignored here, while left, right
	/// and all-digit words are read separately in Play.
	/// </summary>
	private static readonly Dictionary<string, string> buttons = new Dictionary<string, string>
	{
		["jump"] = "Jump",
		["fire"] = "Fire1",
		["pause"] = "Pause",
		["cancel"] = "Cancel"
	};

	/// <summary>
	/// Animator controller shared by the coin pickup, the bullets and the coin and gem templates,
	/// in the form Animate parses.
	/// </summary>
	private const string collectibleController = "Idle Collected 1 Collected,Collected Collected 1 Hidden,Hidden Respawn 1 Idle";

	public static void Main()
	{
		// If Application.Quit is called during Play, the loop still prints that line's status and
		// then stops before reading another line.
		Application.quitting += () => quit = true;
		Start();
		string line;
		// End of input, where ReadLine gives null, also ends the loop.
		while (!quit && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine(Play(line));
		}
	}

	public static void Start()
	{
		// Gravity is in pixels per second squared, so each 0.02 s fixed step adds -30 to a body's
		// vertical speed before drag.
		Physics2D.gravity = new Vector2(0f, -1500f);
		Host.scenes["Game"] = Build;
		Host.LoadScene("Game");
	}

	// Presses the menu's buttons that the line names, while the menu is shown, holds its keys for its count of
	// frames, then releases them all for one frame.
	public static string Play(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Menu words act only while the menu is shown, before any frame of this line runs; if
		// several are given they run in the order continue, restart, exit.
		if (GUIManager.guiShown)
		{
			if (words.Contains("continue"))
			{
				GUIManager.Instance.ResumeGame();
			}
			if (words.Contains("restart"))
			{
				GUIManager.Instance.RestartGame();
			}
			if (words.Contains("exit"))
			{
				GUIManager.Instance.ExitGame();
			}
		}
		// The first all-digit word is the frame count, with a default of 1; "0" leaves only the
		// release frame.
		int frames = words.Where(w => w.All(char.IsDigit)).Select(int.Parse).FirstOrDefault(1);
		// A line with both left and right gives 0.
		float horizontal = (words.Contains("right") ? 1f : 0f) - (words.Contains("left") ? 1f : 0f);
		string[] held = words.Where(buttons.ContainsKey).Select(w => buttons[w]).ToArray();
		// Example: "right jump 3" gives frames 3, horizontal 1 and held {Jump}. Passes 0 to 2 hold
		// them and pass 3 holds nothing, so Host.Frame runs four times per line.
		for (int i = 0; i <= frames; i++)
		{
			if (i == frames)
			{
				Input.Hold(0f);
			}
			else
			{
				Input.Hold(horizontal, held);
			}
			Host.Frame();
		}
		return Status();
	}

	private static string Status()
	{
		Vector3 p = player.transform.position, c = mainCamera.transform.position;
		GUIManager gui = GUIManager.Instance;
		// Invariant culture keeps "." as the decimal point in t whatever the system locale.
		return string.Create(CultureInfo.InvariantCulture, $"t={Time.realtimeSinceStartup:0.00} player=({Pixel(p.x)},{Pixel(p.y)}) "
			+ $"facing={(player.GetComponent<PlayerControl>().facingRight ? "right" : "left")} dying={YesNo(player.isDying)} "
			+ $"coins={gui.coinsCounter.text} gems={gui.gemsCounter.text} bullets={gui.bulletsCounter.text} "
			+ $"camera=({Pixel(c.x)},{Pixel(c.y)}) paused={YesNo(GUIManager.guiShown)}");
	}

	/// <summary>
	/// MathF.Round sends halves to the even neighbour: 2.5 gives 2 and -51.5 gives -52.
	/// </summary>
	private static int Pixel(float f) => (int)MathF.Round(f);

	private static string YesNo(bool b) => b ? "yes" : "no";

	private static void Build()
	{
		new GameObject("GameProgress").AddComponent<GameProgress>();

		GameObject gui = Obj("GUI", 0f, 0f);
		gui.AddComponent<Camera>();
		GUIManager manager = gui.AddComponent<GUIManager>();
		manager.guiDisplay = Obj("Display", 0f, 0f, gui);
		manager.guiDisplay.AddComponent<Renderer>();
		manager.guiDisplay.transform.localScale = new Vector3(240f, 160f, 1f);
		manager.guiCanvas = Obj("Canvas", 0f, 0f, gui).AddComponent<Canvas>();
		manager.eventSys = Obj("EventSystem", 0f, 0f).AddComponent<EventSystem>();
		manager.continueBtn = Obj("Continue", 0f, 0f, manager.guiCanvas.gameObject).AddComponent<Button>();
		manager.bulletsCounter = Obj("BulletsCounter", 0f, 0f, gui).AddComponent<Text>();
		manager.gemsCounter = Obj("GemsCounter", 0f, 0f, gui).AddComponent<Text>();
		manager.coinsCounter = Obj("CoinsCounter", 0f, 0f, gui).AddComponent<Text>();

		GameObject cameraObject = Obj("Main Camera", 0f, 0f);
		mainCamera = cameraObject.AddComponent<Camera>();
		// A half-height of 80 at aspect 1.5 makes the view 240 by 160 pixels, which matches the
		// Display's scale and the spacing of Screen0 and Screen1.
		mainCamera.orthographicSize = 80f;
		mainCamera.aspect = 1.5f;
		CameraFollow follow = cameraObject.AddComponent<CameraFollow>();

		GameObject music = Obj("Music", 0f, 0f);
		music.AddComponent<AudioSource>();
		MusicManager musicManager = music.AddComponent<MusicManager>();
		musicManager.simpleBeats = new AudioClip[0];
		musicManager.snakeBeats = new[] { Clip("snake0", 1.6f), Clip("snake1", 1.6f), Clip("snake2", 1.6f) };

		GameObject screen0 = Screen("Screen0", 0f), screen1 = Screen("Screen1", 240f);
		// The floor spans x -120 to 480 and y -100 to -60; it is solid and has no body, so falling
		// bodies are set on it. Its Ground layer is what Linecast masks select.
		Box(Obj("Floor", 180f, -80f), 600f, 40f, false).layer = LayerMask.NameToLayer("Ground");

		// The player's 16-pixel box centred at y -52 has its bottom at -60, the floor's top, so it
		// starts resting. Its box is solid, so the physics step can land it.
		GameObject p = Box(Obj("Player", -100f, -52f, null, "Player"), 12f, 16f, false);
		Rigidbody2D body = p.AddComponent<Rigidbody2D>();
		// With drag 8, each step divides the speed by 1.16, so a fall levels off at -30/0.16 =
		// -187.5 pixels per second.
		body.drag = 8f;
		// The ground checks at x -104 and -96 lie within the player's 12-pixel width and 2 pixels
		// below its bottom, inside the floor.
		Obj("groundCheckBack", -104f, -62f, p);
		Obj("groundCheckFront", -96f, -62f, p);
		p.AddComponent<SpriteRenderer>();
		Animate(p, "Idle Moving 1 Walk,Walk Moving 0 Idle,Idle Jump 1 Jump,Walk Jump 1 Jump,Jump Jump 0 Land,Land Jump 0 Idle,"
			+ "Any Die 1 Die,Die Respawn 1 Idle", new PlayerAnimatorBehavior());
		p.AddComponent<AudioSource>();
		player = p.AddComponent<Player>();
		player.deathSound = Clip("death");
		player.dieForce = new Vector2(60f, 300f);
		PlayerControl control = p.AddComponent<PlayerControl>();
		// The walk sound gets its own AudioSource with a 0.15 s clip, besides the plain one added
		// above.
		control.walkSoundSource = Source(p, "step", 0.15f);
		control.landSound = Clip("land");
		control.jumpSounds = new[] { Clip("jump0"), Clip("jump1") };
		control.shootSound = Clip("shoot");
		control.emptyClipSound = Clip("emptyClip");
		control.moveForce = 3000f;
		control.maxSpeed = 90f;
		control.jumpForce = 400f;
		control.jumpPressedForce = 1000f;
		control.bulletSpeed = 240f;
		follow.player = player;
		follow.playerFollow = p.transform;

		// This is the pickup at x -70: the player's box (half-width 6) meets this 10-pixel trigger
		// once the player's x passes -81.
		Item<Coin>("Coin", -70f, "coin", collectibleController);
		Chest chestGem = Item<Chest>("ChestGem", -40f, "chestOpen", "Idle Collected 1 Open");
		// The two chests differ only in seedsForGem: four seeds here, none for the other chest.
		chestGem.seedsForGem = new[] { 0, 1, 2, 3 };
		Chest chestCoin = Item<Chest>("ChestCoin", -10f, "chestOpen", "Idle Collected 1 Open");
		chestCoin.seedsForGem = new int[0];
		Pot pot = Item<Pot>("Pot", 20f, "potBreak", "Idle Collected 1 Broken");
		pot.seedsForCoin = new[] { 0, 1, 2, 3 };
		pot.showCoinSound = Clip("showCoin");
		pot.waitBeforeSpawn = 0.2f;
		Item<Bullets>("Bullets", 60f, "reload", collectibleController, screen0);

		GameObject wall = Box(Obj("Destructible", 90f, -52f, null, "Destructible"), 16f, 16f);
		wall.AddComponent<SpriteRenderer>();
		Source(wall, "break");
		Animate(wall, "Idle Broken 1 Broken");
		wall.AddComponent<Destructible>().mapShortcutHide = Obj("Shortcut", 90f, 0f);

		// This 8-pixel trigger at x -116 is touched once the player's x drops below -106.
		Box(Obj("Spikes", -116f, -52f), 8f, 16f).AddComponent<Damager>().deathDirection = Player.DeathDirection.Left;

		GameObject snake = Box(Obj("Snake", 300f, -52f, screen1, "Enemy"), 16f, 12f);
		snake.AddComponent<SpriteRenderer>();
		Source(snake, "snakeDie");
		Animate(snake, "Idle Die 1 Dead,Dead Respawn 1 Idle");
		Damager enemy = snake.AddComponent<Damager>();
		enemy.isVulnerable = true;
		enemy.hideOnKill = true;

		// With gravityScale 0 and the default drag of 0, the physics step keeps the bullet's
		// velocity unchanged.
		GameObject bullet = Box(Obj("Bullet", 0f, 0f, null, "Bullet"), 4f, 2f);
		bullet.AddComponent<Rigidbody2D>().gravityScale = 0f;
		bullet.AddComponent<SpriteRenderer>();
		Source(bullet, "impact", 0.2f);
		GameObject impact = Obj("Impact", 0f, 0f);
		impact.AddComponent<SpriteRenderer>();
		bullet.AddComponent<Bullet>().impactPrefab = impact;
		control.bulletShot = bullet;
		// These are templates for the chest and pot contents, separate from the pickup at x -70
		// though built the same way.
		GameObject coin = Item<Coin>("Coin", 0f, "coin", collectibleController).gameObject;
		GameObject gem = Item<Gem>("Gem", 0f, "gem", collectibleController).gameObject;
		foreach (Chest chest in new[] { chestGem, chestCoin })
		{
			chest.coinPrefab = coin;
			chest.gemPrefab = gem;
			chest.contentOffset = new Vector3(0f, 8f, 0f);
		}
		pot.coinPrefab = coin;
		// Runs only after every reference to the four templates has been stored.
		foreach (GameObject prefab in new[] { bullet, impact, coin, gem })
		{
			Host.MakePrefab(prefab);
		}

		// The editor's pass over a scene it loads.
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			// Runs last, so each OnValidate handler sees the fully wired scene.
			t.gameObject.SendMessage("OnValidate");
		}
	}

	/// <summary>
	/// The position is set before the parent; a null parent leaves the object at the top level.
	/// </summary>
	private static GameObject Obj(string name, float x, float y, GameObject parent = null, string tag = "Untagged")
	{
		GameObject go = new GameObject(name) { tag = tag };
		go.transform.position = new Vector3(x, y, 0f);
		go.transform.parent = parent?.transform;
		return go;
	}

	/// <summary>
	/// Boxes are triggers unless told otherwise; only the floor and the player pass false.
	/// </summary>
	private static GameObject Box(GameObject go, float width, float height, bool isTrigger = true)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = isTrigger;
		return go;
	}

	/// <summary>
	/// The length defaults to 0.3 s; the AudioSource uses it to time isPlaying.
	/// </summary>
	private static AudioClip Clip(string name, float length = 0.3f) => new AudioClip { name = name, length = length };

	private static AudioSource Source(GameObject go, string clip, float length = 0.3f)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = Clip(clip, length);
		return source;
	}

	// The controller: transitions "from parameter value to", 1 for true and 0 for false.
	private static void Animate(GameObject go, string controller, params StateMachineBehaviour[] behaviours)
	{
		Animator anim = go.AddComponent<Animator>();
		// Each entry splits on single spaces into from, parameter, value and to. An entry with
		// fewer than four words throws IndexOutOfRangeException, and any value other than "1"
		// reads as false. Example: "Idle Collected 1 Collected" adds (Idle, Collected, true,
		// Collected).
		foreach (string[] t in controller.Split(',').Select(t => t.Split(' ')))
		{
			anim.transitions.Add((t[0], t[1], t[2] == "1", t[3]));
		}
		anim.behaviours.AddRange(behaviours);
	}

	private static GameObject Screen(string name, float x)
	{
		GameObject go = Obj(name, x, 0f);
		go.AddComponent<LevelScreen>().minimapCellFog = Obj(name + "Fog", x, 0f, go);
		return go;
	}

	private static T Item<T>(string name, float x, string sound, string controller, GameObject parent = null) where T : Collectible, new()
	{
		// Items stand at y -52 with a 10-pixel trigger box and no body, so the physics step never
		// moves them.
		GameObject go = Box(Obj(name, x, -52f, parent), 10f, 10f);
		go.AddComponent<SpriteRenderer>();
		Source(go, sound);
		Animate(go, controller, new CollectibleAnimatorBehavior());
		return go.AddComponent<T>();
	}
}
