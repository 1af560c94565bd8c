using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the scene "Game" as the start does and plays lines of keys as a player would type them.
public class GameTests
{
	private readonly StringWriter heard = new StringWriter();

	public GameTests()
	{
		System.Console.SetOut(heard);
		Time.timeScale = 1f;
		Game.Start();
	}

	private static string Play(params string[] lines)
	{
		string status = null;
		foreach (string line in lines)
		{
			status = Game.Play(line);
		}
		return status;
	}

	private static T Find<T>() where T : Object => Object.FindObjectsOfType<T>().First();

	private static Vector3 At => Game.player.transform.position;

	private int Count(string sound) => Regex.Matches(heard.ToString(), Regex.Escape("sound: " + sound)).Count;

	[Fact]
	public void StartShowsTheCountersAndPlaysTheFirstSnakeBeatThenOthers()
	{
		Assert.Contains("coins=0/3 gems=0/1 bullets=2/2 camera=(0,0) paused=no", Play("1"));
		Assert.Equal(1, Count("snake0 (Music)"));
		Play("100");
		Assert.Equal(2, Count("snake"));
	}

	[Fact]
	public void RunTurnsUpToMaxSpeedWithStepsAndStopsWhenLetGo()
	{
		Assert.Contains("facing=right", Play("right 30"));
		Assert.True(At.x > -80f);
		Assert.InRange(Game.player.GetComponent<Rigidbody2D>().velocity.x, 1f, Game.player.GetComponent<PlayerControl>().maxSpeed);
		Assert.True(Count("step (Player)") > 0);
		Assert.Contains("facing=left", Play("left 10"));
		Play("60");
		float x = At.x;
		Play("30");
		Assert.Equal(x, At.x, 0.5f);
		Assert.False(Game.player.GetComponent<PlayerControl>().walking);
	}

	[Fact]
	public void JumpOnlyFromTheFloorRisesHigherWhenHeldAndLands()
	{
		Play("jump", "12");
		float low = At.y;
		Assert.Equal(1, Count("jump"));
		Play("jump");
		Assert.Equal(1, Count("jump"));
		Play("60");
		Assert.Equal(1, Count("land (Player)"));
		Assert.Equal(-52f, At.y, 0.01f);
		Play("jump 14");
		Assert.True(At.y > low + 8f);
	}

	[Fact]
	public void ShootOncePerDelayUntilTheClipIsEmpty()
	{
		Assert.Contains("bullets=1/2", Play("fire", "fire"));
		Assert.Contains("bullets=0/2", Play("30", "fire"));
		Play("30", "fire");
		Assert.Equal(1, Count("emptyClip (Player)"));
		Assert.Equal(2, Count("shoot (Player)"));
	}

	[Fact]
	public void BulletThatHitsNothingIsGoneAfterItsTimeToLive()
	{
		Play("jump 8", "fire", "30");
		Assert.Single(Object.FindObjectsOfType<Bullet>());
		Play("570");
		Assert.Empty(Object.FindObjectsOfType<Bullet>());
		Assert.Equal(0, Count("impact"));
	}

	[Fact]
	public void BulletBreaksTheDestructibleAndKillsTheSnake()
	{
		Destructible wall = Find<Destructible>();
		Damager snake = Object.FindObjectsOfType<Damager>().Single(d => d.isVulnerable);
		Play("right 120", "60", "fire");
		Assert.True(wall.isBroken);
		Assert.Equal("Broken", wall.GetComponent<Animator>().state);
		Assert.False(wall.mapShortcutHide.activeSelf);
		Assert.Equal(1, Count("break (Destructible)"));
		Assert.Equal(1, Count("impact (Bullet(Clone))"));
		Assert.NotNull(Find<Bullet>().transform.Find("Impact(Clone)"));
		Play("30");
		Assert.Empty(Object.FindObjectsOfType<Bullet>());
		Play("right 25", "fire", "60");
		Assert.Equal(1, Count("snakeDie (Snake)"));
		Assert.False(snake.GetComponent<Collider2D>().enabled);
		Play("120");
		Assert.False(snake.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void SpikesKillThePlayerWhoIsBackAtTheRespawnPoint()
	{
		Assert.Contains("dying=yes", Play("left 20"));
		Assert.Equal(1, Count("death (Player)"));
		for (int frame = 0; frame < 120 && Game.player.GetComponent<Player>().isDying; frame++)
		{
			Play("1");
		}
		Assert.Equal(Vector2.zero, Game.player.GetComponent<Rigidbody2D>().velocity);
		Assert.Contains("player=(-100,-52) facing=left dying=no", Play("60"));
	}

	[Fact]
	public void CoinIsCollectedHidesAndMovesTheRespawnPoint()
	{
		Coin coin = Find<Coin>();
		Assert.Contains("coins=1/3", Play("right 30"));
		Assert.Equal(1, Count("coin (Coin)"));
		Assert.False(coin.gameObject.activeSelf);
		Assert.Contains("player=(-70,-52) facing=left dying=no", Play("left 40", "90"));
	}

	[Fact]
	public void ChestsGiveTheirGemAndCoinAndMoveTheRespawnPoint()
	{
		Assert.Contains("coins=2/3 gems=1/1", Play("right 80", "60"));
		Assert.Equal(2, Count("chestOpen"));
		Assert.Equal(1, Count("gem (Gem(Clone))"));
		Assert.Equal(1, Count("coin (Coin(Clone))"));
		Assert.Contains("player=(-10,-52)", Play("left 100", "90"));
	}

	[Fact]
	public void ShotPotShowsItsCoinWhichTheShooterCollects()
	{
		Assert.Contains("coins=3/3", Play("right 76", "60", "fire", "90"));
		Assert.Equal(1, Count("potBreak (Pot)"));
		Assert.Equal(1, Count("showCoin (Pot)"));
	}

	[Fact]
	public void BulletsPickupRefillsHidesAndIsBackOnceItsScreenIsLeft()
	{
		Bullets pickup = Find<Bullets>();
		Assert.Contains("bullets=0/2", Play("fire", "30", "fire"));
		Assert.Contains("bullets=2/2", Play("right 140"));
		Assert.False(pickup.gameObject.activeSelf);
		Play("right 60", "100");
		Assert.True(pickup.gameObject.activeSelf);
	}

	[Fact]
	public void CrossingAScreenEdgeMovesTheCameraAndRespawnsTheScreenLeft()
	{
		LevelScreen[] screens = Object.FindObjectsOfType<LevelScreen>();
		Play("right 200");
		Assert.True(Time.timeScale < 0.001f);
		Assert.Contains("camera=(240,0)", Play("100"));
		Assert.Equal(1f, Time.timeScale);
		Assert.True(screens[1].visited);
		Assert.False(screens[1].minimapCellFog.activeSelf);
		Assert.False(screens[0].visited);
		Play("right 100", "fire", "60");
		Assert.Equal(1, Count("snakeDie (Snake)"));
		Assert.Contains("camera=(0,0)", Play("left 200", "100"));
		Assert.Contains("respawn: Snake", heard.ToString());
		Assert.True(screens[0].visited);
	}

	[Fact]
	public void PauseMenuStopsTimeAndItsButtonsResumeRestartAndExit()
	{
		Assert.Contains("paused=yes", Play("pause"));
		Assert.True(Time.timeScale < 0.001f);
		Assert.Equal(Find<Button>().gameObject, Find<EventSystem>().currentSelectedGameObject);
		Play("right 60");
		Assert.Equal(-100f, At.x, 0.01f);
		Assert.Equal(160f, Find<GUIManager>().guiDisplay.transform.localScale.y);
		Assert.Contains("paused=no", Play("continue", "60"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("paused=no", Play("pause", "60", "cancel", "60"));
		Assert.Contains("paused=no", Play("pause", "60", "pause", "60"));
		Assert.Contains("coins=0/3 gems=0/1 bullets=2/2 camera=(0,0) paused=no", Play("fire", "right 30", "pause", "restart"));
		Assert.Equal(-100f, At.x);
		bool quit = false;
		Application.quitting += () => quit = true;
		Play("pause", "exit");
		Assert.True(quit);
	}

	[Fact]
	public void EditorPassGivesIdsOfTheirOwnAndParentScreens()
	{
		Coin coin = Find<Coin>();
		Assert.Equal(0, coin.coinId);
		Assert.Equal(0, Find<Pot>().potId);
		Assert.Equal("Screen1", Object.FindObjectsOfType<Damager>().Single(d => d.isVulnerable).myLevel.gameObject.name);
		Assert.Equal("Screen0", Find<Bullets>().myLevel.gameObject.name);
		GameObject second = Object.Instantiate(coin.gameObject);
		second.SendMessage("OnValidate");
		Assert.Equal(1, second.GetComponent<Coin>().coinId);
	}
}
