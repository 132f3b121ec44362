/*
 * Drives one scripted scene through typed lines of elapsed seconds and input, then checks the
 * captured output, the status line and the objects left behind. Run redirects console output,
 * plays one line, and returns the printed lines followed by the status. Begin builds the scene,
 * plays past the intro and sends the first figure far behind the player, so each test starts from
 * a quiet game. Every test shares the scene and GameManager.Instance, so each calls Scene.Build
 * first. The lookup helpers search again on each call, so a null result means the object has been
 * destroyed.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests {
	static GameManager Manager { get { return GameManager.Instance; } }
	static GameObject Player() { return GameObject.FindGameObjectWithTag("Player"); }
	static GameObject Figure() { return GameObject.FindGameObjectWithTag("Slenderman"); }
	/// <summary>
	/// Returns the first object whose name matches, used for objects that have no tag.
	/// </summary>
	static GameObject Named(string name) { return Engine.Objects.Find(gameObject => gameObject.name == name); }

	// A typed line of the start: the lines written while it ran, then the status line.
	static string Run(string line)
	{
		StringWriter output = new StringWriter();
		// The writer is set before Play so that only this step's lines are captured, and each Run
		// replaces the previous writer.
		System.Console.SetOut(output);
		string status = Scene.Play(line);
		// Concatenation uses the writer's text, so the status follows the printed lines with no
		// separator.
		return output + status;
	}

	static void Begin()
	{
		Scene.Build();
		// The intro ends at 22.5 s and the HUD appears within 2.6 s after that, so 25.1 s lands
		// just inside the game.
		Run("25.1");
		// The first figure lands at random: out of sight and reach, its stare fades.
		PlaceFigure(-100);
		Run("0.2");
	}

	// Ahead of the player when the distance is positive, behind it when negative.
	static void PlaceFigure(float distance)
	{
		Figure().transform.position = Player().transform.position + Player().transform.forward * distance;
	}

	[Fact]
	public void IntroShowsCreditsAndTitleThenStartsTheGame()
	{
		Scene.Build();
		// Each Run adds its seconds. Nothing shows through 2.9 s, and the first credit is up by
		// 3.1 s. The screen is blank again at 10.5 s, the second credit is up by 11.5, it is blank
		// at 16.5, the title shows by 17.5, and only the clock is printed at 22.5.
		Assert.DoesNotContain("Text", Run("2.9"));
		Assert.Contains("IntroText=\"Jordan Vale presents\"", Run("0.2"));
		Assert.DoesNotContain("Text", Run("7.4"));
		Assert.Contains("IntroText=\"A game made", Run("1"));
		Assert.DoesNotContain("Text", Run("5"));
		Assert.Contains("IntroText=\"SLENDER", Run("1"));
		Assert.Equal(50, Manager.IntroText.fontSize);
		Assert.Equal("t=22.50", Run("5"));
		Assert.Contains("TimerText=\"00:00\" AmmosText=\"4/4\" crosshair player", Run("2.6"));
		// The player starts at one of two places, with x at 0 or 40.
		Assert.Contains(Player().transform.position.x, new float[] { 0, 40 });
	}

	[Fact]
	public void TimerCountsWhileAliveAndAmmosShowCurrentOfMax()
	{
		Begin();
		// The figure is sent behind again so that 65 s pass alive; 65 s is shown as 01:05.
		PlaceFigure(-100);
		Assert.Contains("TimerText=\"01:05\" AmmosText=\"4/4\"", Run("65"));
		// Forty more seconds end with the player destroyed. After that the timer text stays fixed.
		Run("40");
		Assert.Null(Player());
		string timer = Manager.TimerText.text;
		Run("3");
		Assert.Equal(timer, Manager.TimerText.text);
	}

	[Fact]
	public void PlayerWalksTurnsLooksAndFalls()
	{
		Scene.Build();
		Screen.lockCursor = false;
		Assert.Contains("sound flashlight", Run("25.1"));
		Assert.True(Screen.lockCursor);
		Vector3 start = Player().transform.position;
		Assert.Contains("sound step", Run("1 Vertical=1"));
		// One second at Vertical=1 covers 10 units along z, so the walking speed is 10 per second.
		Assert.Equal(start.z + 10, Player().transform.position.z, 1);
		Run("0.5 Mouse_X=1");
		// Half a second of Mouse_X=1 turns the facing from +z to +x.
		Assert.Equal(1, Player().transform.forward.x, 2);
		Run("0.5 Horizontal=1");
		// Facing +x, strafing right moves toward -z: 0.5 s × 10 takes z from start+10 back to
		// start+5.
		Assert.Equal(start.z + 5, Player().transform.position.z, 1);
		Run("1 Mouse_Y=1");
		Assert.Equal(1, Camera.main.transform.forward.y, 2);
		// Lifted 2 units, the player drops back to its start height within 1 s, with the camera
		// 0.8 above it.
		Player().transform.position += new Vector3(0, 2, 0);
		Run("1");
		Assert.Equal(start.y, Player().transform.position.y, 2);
		Assert.Equal(start.y + 0.8f, Camera.main.transform.position.y, 2);
	}

	[Fact]
	public void ShotKillsTheFigureInSightAndAsksForAPickup()
	{
		Begin();
		PlaceFigure(8);
		// The figure is 8 units ahead and in sight, so one shot hits it.
		string shot = Run("0.1 Fire1");
		foreach (string line in new string[] { "animation fire", "particles MuzzleFlash", "particles GunSmoke", "sound fire" })
			Assert.Contains(line, shot);
		Assert.Contains("AmmosText=\"3/4\"", shot);
		Assert.Null(Figure());
		Assert.NotNull(Named("ImpactParticle"));
		Assert.Single(GameObject.FindGameObjectsWithTag("Ammos"));
		// Death particles exist 1 s after the hit and are gone 4 s later.
		Assert.Contains("sound reload", Run("1"));
		Assert.NotNull(Named("DeathParticles"));
		Run("4");
		Assert.Null(Named("DeathParticles"));
	}

	[Fact]
	public void ShotNeedsAmmosAndTheEndOfTheFireDelay()
	{
		Begin();
		HandGun gun = Player().GetComponentInChildren<HandGun>();
		Run("0.5 Fire1");
		// A second shot 0.5 s after the first is refused, so the fire delay is longer than 0.5 s.
		Assert.DoesNotContain("sound fire", Run("0.5 Fire1"));
		Assert.Equal(3, gun.CurrentAmmos);
		gun.CurrentAmmos = 0;
		Run("1");
		// After the delay has passed, an empty gun still refuses to fire.
		Assert.DoesNotContain("sound fire", Run("0.1 Fire1"));
		Assert.Equal(0, gun.CurrentAmmos);
	}

	[Fact]
	public void WalkingIntoAPickupGivesARoundAndFreesItsSpawner()
	{
		Begin();
		Run("0.1 Fire1");
		GameObject pickup = GameObject.FindGameObjectWithTag("Ammos");
		AmmosSpawner spawner = pickup.GetComponent<Ammos>().ParentSpawner;
		// The player stands 3 units past the pickup, and backing up for 0.5 s at 10 per second
		// crosses it.
		Player().transform.position = new Vector3(pickup.transform.position.x, -2, pickup.transform.position.z + 3);
		Assert.Contains("sound pick", Run("0.5 Vertical=-1"));
		Assert.Equal(4, Player().GetComponentInChildren<HandGun>().CurrentAmmos);
		Assert.Null(GameObject.FindGameObjectWithTag("Ammos"));
		Assert.Null(spawner.AmmosInstance);
	}

	[Fact]
	public void SpawnerInPlainViewOrHoldingAPickupSpawnsNone()
	{
		Begin();
		GameObject[] spawners = GameObject.FindGameObjectsWithTag("AmmosSpawner");
		// This relies on the returned order: spawner 2 is in view, and spawner 0 spawns once and
		// then refuses while it holds its pickup.
		Assert.False(spawners[2].GetComponent<AmmosSpawner>().SpawnAmmos());
		Assert.True(spawners[0].GetComponent<AmmosSpawner>().SpawnAmmos());
		Assert.False(spawners[0].GetComponent<AmmosSpawner>().SpawnAmmos());
	}

	[Fact]
	public void FiguresAppearOneEveryTenSecondsUpToTheCapThatKillsRaise()
	{
		Begin();
		Run("10");
		Assert.Single(GameObject.FindGameObjectsWithTag("Slenderman"));
		PlaceFigure(8);
		Run("0.1 Fire1");
		// Killing one figure raises the cap. No new figure has appeared 9.8 s later, and one
		// arrives within the next 0.2 s.
		Run("9.8");
		Assert.Null(Figure());
		for (int i = 0; i < 10 && Figure() == null; i++)
			Run("0.02");
		Assert.Single(GameObject.FindGameObjectsWithTag("Slenderman"));
		Vector3 spawn = Figure().transform.position;
		// A new figure spawns within 100 units of the origin on the ground plane, and never at z
		// 0.
		Assert.True(spawn.x * spawn.x + spawn.z * spawn.z <= 100 * 100 && spawn.z != 0);
		PlaceFigure(-100);
		Run("10.5");
		// With the cap at 2 after the kill, a second figure appears within 10.5 s.
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Slenderman").Length);
	}

	[Fact]
	public void FigureStalksUnseenThroughWallsAndKillsOnTouch()
	{
		Begin();
		Run("1 Mouse_X=1");
		Vector3 player = Player().transform.position;
		Figure().transform.position = new Vector3(player.x, -2, -10);
		// The player now faces +x, so the figure is not looked at and moves during 6 s, ending up
		// facing -z.
		Run("6");
		Assert.InRange(Figure().transform.position.z, -17, -15.6f);
		Assert.Equal(-1, Figure().transform.forward.z, 2);
		PlaceFigure(5);
		Vector3 seen = Figure().transform.position;
		Run("1");
		// While in sight, 5 units ahead, the figure does not move.
		Assert.Equal(seen.z, Figure().transform.position.z);
		PlaceFigure(-1.5f);
		Assert.Contains("sound player death", Run("0.1"));
		Assert.Null(Player());
	}

	[Fact]
	public void FigureFallsToTheGroundOrTakesThePlayersHeightWhereNoneLiesBelow()
	{
		Begin();
		Figure().transform.position = new Vector3(-100, 5, 0);
		// Dropped from y 5, the figure settles at -2 within 2 s.
		Run("2");
		Assert.Equal(-2, Figure().transform.position.y, 2);
		Figure().transform.position = new Vector3(-200, -50, 0);
		// With nothing below it at x -200, the figure takes the player's height.
		Run("0.02");
		Assert.Equal(Player().transform.position.y, Figure().transform.position.y);
	}

	[Fact]
	public void FigureInFrontForTenSecondsIsMovedAndIsNotSeenBehindAWall()
	{
		Begin();
		Figure().transform.position = new Vector3(Player().transform.position.x, -2, -10);
		Run("9.9");
		Assert.NotNull(Player());
		Assert.Equal(-14, Figure().transform.position.z, 1);
		Vector3 before = Figure().transform.position;
		Run("0.2");
		// Within 0.2 s of reaching ten seconds in front, the figure is moved more than 1 unit
		// away.
		Assert.True((Figure().transform.position - before).magnitude > 1 && Figure().transform.position.z != 0);
		PlaceFigure(-30);
		Run("0.1");
		// A 4×8×1 box 5 units ahead blocks sight of a figure 10 units ahead.
		BoxCollider rock = new GameObject("Rock").AddComponent<BoxCollider>();
		rock.size = new Vector3(4, 8, 1);
		rock.transform.position = Player().transform.position + Player().transform.forward * 5;
		PlaceFigure(10);
		Assert.DoesNotContain("In Front : True", Run("0.1"));
	}

	[Fact]
	public void StaringAtAFigureFlickersTheFlashlightAndKillsInThreeSeconds()
	{
		Begin();
		PlaceFigure(10);
		Light flashLight = Player().GetComponentInChildren<Light>();
		bool flickered = false;
		for (int i = 0; i < 50; i++)
		{
			// Fifty steps of 0.02 s make one second of staring. During it, the light must go dark
			// at least once.
			Run("0.02");
			flickered |= !flashLight.enabled;
		}
		Assert.True(flickered);
		// The spot angle narrows to two thirds of 70, about 46.7.
		Assert.Equal(70 * 2 / 3f, flashLight.spotAngle, 0);
		Assert.Equal(1, Player().GetComponent<AudioSource>().volume);
		Run("1.9");
		Assert.NotNull(Player());
		// The player is still alive after 2.9 s of staring and dead by 3.1 s.
		Assert.Contains("sound player death", Run("0.2"));
	}

	[Fact]
	public void FearFadesOnceSightIsLost()
	{
		Begin();
		PlaceFigure(10);
		Run("1");
		PlaceFigure(-30);
		Run("1.5");
		AudioSource fear = Player().GetComponent<AudioSource>();
		// Looking away for 1.5 s brings the fear volume down to about 0.5 and the spot angle back
		// to 70.
		Assert.Equal(0.5, fear.volume, 1);
		Assert.Equal(70, Player().GetComponentInChildren<Light>().spotAngle);
		Run("2");
		Assert.False(fear.isPlaying);
	}

	[Fact]
	public void DeadPlayerBecomesAThrownHeadAndFireRespawnsIntoACleanScene()
	{
		Begin();
		PlaceFigure(8);
		Run("0.1 Fire1");
		// The cap starts at 1, so one kill raises it to 2.
		Assert.Equal(2, Manager.MaxSlendermen);
		Run("10.1");
		PlaceFigure(-1.5f);
		Vector3 eyes = Player().GetComponent<PlayerController>().Eyes.position;
		Assert.Contains("sound head death", Run("2"));
		PlayerHead head = Named("Head").GetComponent<PlayerHead>();
		Assert.NotEqual(eyes.x, head.transform.position.x);
		// After death the camera follows the thrown head's eyes, with its own light on.
		Assert.Equal(-2.85f, head.transform.position.y, 2);
		Assert.Equal(head.Eyes.position.z, Camera.main.transform.position.z);
		Assert.True(Camera.main.GetComponentInChildren<Light>().enabled);
		// The respawn prompt appears between 2.9 s and 3.1 s after the death step.
		Assert.DoesNotContain("RespawnText", Run("2.9"));
		Assert.Contains("RespawnText", Run("0.2"));
		GameObject figure = Figure();
		// Fire respawns the player, clears figures, head and pickups, resets the clock, and brings
		// the cap back to 1.
		Assert.Contains("TimerText=\"00:00\"", Run("0.1 Fire1"));
		Assert.True(figure == null && head == null && Player() != null);
		Assert.Null(GameObject.FindGameObjectWithTag("Ammos"));
		Assert.Equal(1, Manager.MaxSlendermen);
		Assert.False(Camera.main.GetComponentInChildren<Light>().enabled);
	}

	[Fact]
	public void GizmosMarkSpawnersStartsAndTheFiguresReach()
	{
		Begin();
		string markers = Run("gizmos");
		// Split returns one more piece than there are matches, so the output holds 3 blue cubes, 2
		// green cubes and 1 red wire sphere.
		Assert.Equal(4, markers.Split("gizmo cube RGBA(0, 0, 1, 1)").Length);
		Assert.Equal(3, markers.Split("gizmo cube RGBA(0, 1, 0, 1)").Length);
		Assert.Equal(2, markers.Split("gizmo wire sphere RGBA(1, 0, 0, 1)").Length);
	}
}
