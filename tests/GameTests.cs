/*
 * Drives the game scene through xUnit. Each test changes static game state, calls dialog click
 * handlers, moves the player and advances simulated time with Scene.Run, then asserts on enemies,
 * player stats, saved progress, dialogs and labels. The helpers share the field g with the tests,
 * so a test calls BeginWave before it reads g.currenemys. Dispose calls Host.Unload, which matches
 * the Scene.Load in the constructor.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using dorveno;
using dorveno.Interactors;
using dorveno.ui;
using dorveno.wboglobal;
using LevelObjects;

// Each test loads the start's scene with dungeon 1 and unloads it at its end.
public class GameTests : IDisposable
{
	/// <summary>
	/// The game returned by Scene.Load; helpers and assertions read its dialogs, enemy list and
	/// pathfinding grid through it.
	/// </summary>
	readonly game g;

	public GameTests()
	{
		// Set before Scene.Load, because the constructor loads the scene only after this
		// assignment.
		GData.selectedDungeonDBID = 1;
		g = Scene.Load();
		// One frame runs so start-up work is done before any test body begins.
		Scene.Run(Scene.FrameTime);
	}

	public void Dispose()
	{
		Host.Unload();
	}

	/// <summary>
	/// Sets the static dungeon and wave, then calls the begin dialog's start handler as a button
	/// press would. The defaults give dungeon 1, wave 1.
	/// </summary>
	void BeginWave(int dungeon = 1, int wave = 1)
	{
		game.dungeonID = dungeon;
		game.currentWave = wave;
		g.dlgBeginwave.GetComponent<beginwavedlg>().OnStartClick();
	}

	/// <summary>
	/// Places the player on the ground plane and runs one frame so per-frame code sees the jump.
	/// From the start (20,0,6) to (7,0,3), the test below expects a move vector of normalized
	/// (-13,0,-3).
	/// </summary>
	static void MovePlayer(float x, float z)
	{
		game.mplayer.transform.position = new Vector3(x, 0, z);
		Scene.Run(Scene.FrameTime);
	}

	[Fact]
	public void SceneStartSpawnsPlayerBuildsGridAndShowsBeginDialog()
	{
		// Console output is captured, and the constructor's scene is unloaded before reloading, so
		// start-up logging runs again under capture.
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Host.Unload();
		Scene.Load();
		Scene.Run(Scene.FrameTime);
		game started = game.Instance;
		Assert.Contains("WAVE COUNTS for dungeon: 3", output.ToString());
		Assert.Equal(new Vector3(20, 0, 6), game.mplayer.transform.position);
		// Cells holding -1 are expected to be blocked and cells holding 0 to be free.
		Assert.Equal(-1, started.arrPathfind[5, 5]);
		Assert.Equal(-1, started.arrPathfind[0, 7]);
		Assert.Equal(-1, started.arrPathfind[19, 7]);
		Assert.Equal(0, started.arrPathfind[6, 6]);
		Assert.True(started.dlgBeginwave.activeSelf);
	}

	[Fact]
	public void BeginButtonSpawnsTheWaveFromItsRow()
	{
		BeginWave();
		Assert.False(g.dlgBeginwave.activeSelf);
		Assert.Equal(2, g.currenemys.Count);
		Assert.All(g.currenemys, e => Assert.Equal(34, e.transform.position.z));
		Scene.Run(Scene.FrameTime);
		foreach (enemy e in g.currenemys)
		{
			Assert.Equal(10, e.tankspeed);
			Assert.Equal(10, e.GetComponent<NavMeshAgent>().speed);
			Assert.Equal(1250, e.RoleParams.GetVal(EParamType.ATTACK_COOLDOWN));
			Assert.Equal(50, e.RoleParams.GetVal(EParamType.HP));
			Assert.Equal(10, e.RoleParams.GetVal(EParamType.DAMAGE));
			Assert.Equal((0, 0, 1, 10), (e.vehicleID, e.behaviorType, e.reward_ingoldcube, e.reward_insilvercoin));
			Assert.Equal("tank0", e.tank.name);
			// Each enemy must own a tank instance rather than share the factory's one.
			Assert.NotSame(Factory.Instance.m_tanks[0], e.tank);
		}
		NavMeshAgent agent = g.currenemys[0].GetComponent<NavMeshAgent>();
		// The copy is found by name, and it must carry the source agent's destination.
		game.CopyComponent(agent, new GameObject("copy"));
		Assert.Equal(agent.destination, GameObject.Find("copy").GetComponent<NavMeshAgent>().destination);
	}

	void KillAll()
	{
		// One frame lets the spawned enemies run before their HP is zeroed. Destroyed entries
		// compare equal to null and are skipped.
		Scene.Run(Scene.FrameTime);
		foreach (enemy e in g.currenemys.Where(e => e != null))
			e.RoleParams.SetVal(EParamType.HP, 0);
		// In these tests, 1.1 s is enough for the deaths and the wave end to be handled.
		Scene.Run(1.1f);
	}

	[Fact]
	public void WaveEndSavesOnlyBetterProgressAndNextButtonSpawnsTheNextWave()
	{
		// Progress starts at 0, so finishing wave 1 must raise it to 1 and write it to
		// playerprefs.txt.
		GData.setDungeonProgress(1, 0);
		BeginWave();
		KillAll();
		Assert.Equal(1, GData.getDungeonProgress(1));
		Assert.Contains("progress1=1", File.ReadAllText("playerprefs.txt"));
		Assert.Equal(2, game.currentWave);
		Assert.True(g.dlgEndwave.activeSelf);

		// Progress 5 is higher than the wave just reached, so it must stay at 5.
		GData.setDungeonProgress(1, 5);
		g.dlgEndwave.GetComponent<endwavedlg>().OnStartClick();
		Assert.False(g.dlgEndwave.activeSelf);
		Assert.Equal(3, g.currenemys.Count);
		KillAll();
		Assert.Equal(5, GData.getDungeonProgress(1));
		Assert.Equal(3, game.currentWave);
	}

	[Fact]
	public void EnemiesChaseAimFireRecoilScrollTracksAndWanderWhilePlayerIsInvisible()
	{
		BeginWave();
		Scene.Run(Scene.FrameTime);
		Assert.All(g.currenemys, e => Assert.Equal(game.playerPosition, e.GetComponent<NavMeshAgent>().destination));
		// The first aim check turns the turret onto a player in reach, so the shot hits.
		g.currenemys[0].transform.position = new Vector3(20, 0, 20);
		// 0.4 s leaves time for the aim check and a shot.
		Scene.Run(0.4f);
		float hp = game.playerHPprogress;
		Assert.True(hp < 1);
		// Any cannon away from its rest position (0,0.5,0) shows recoil. A nonzero texture offset
		// shows the tracks scrolling.
		Assert.Contains(g.currenemys, e => e.tank.m_cannon.localPosition != new Vector3(0, 0.5f, 0));
		Assert.All(g.currenemys, e => Assert.NotEqual(0, e.tank.m_bodyRenderer.materials[0].GetTextureOffset("_MainTex").y));

		game.mplayer.invisible = true;
		// For 5 s while invisible, HP must not drop and no destination may stay on the player.
		Scene.Run(5);
		Assert.Equal(hp, game.playerHPprogress);
		Assert.All(g.currenemys, e => Assert.NotEqual(game.playerPosition, e.GetComponent<NavMeshAgent>().destination));
	}

	[Fact]
	public void KeepAwayTankHoldsHalfItsViewFieldAndLeadsItsShot()
	{
		MovePlayer(10.1f, 20);
		Scene.Run(0.4f);
		BeginWave(1, 2);
		enemy e = g.currenemys.First(m => m.behaviorType == 1);
		e.transform.position = new Vector3(10, 0, 10);
		// The player moves 0.1 along -x, which gives the lead a move vector to use.
		MovePlayer(10, 20);
		Assert.Equal(10, e.GetComponent<NavMeshAgent>().stoppingDistance);
		// The player moves along -x, so the lead turns the turret to -x; a plain aim would not turn.
		Assert.True(e.tank.m_cannon.forward.x < -0.01f);
	}

	[Fact]
	public void BonusSeekersEachTakeADifferentFreeBonus()
	{
		// In dungeon 2 the two enemies start at different spots, and the destinations must differ,
		// in enemy order.
		BeginWave(2, 1);
		g.currenemys[0].transform.position = new Vector3(34, 0, 34);
		g.currenemys[1].transform.position = new Vector3(30, 0, 30);
		Scene.Run(Scene.FrameTime);
		Assert.Equal(new[] { new Vector3(32, 0, 20), new Vector3(8, 0, 20) }, g.currenemys.Select(e => e.GetComponent<NavMeshAgent>().destination));
	}

	/// <summary>
	/// Puts the player 4 units on the -z side of the enemy and fires along +z. It returns false
	/// while the shot is cooling down.
	/// </summary>
	static bool FireAt(enemy e)
	{
		game.mplayer.transform.position = e.transform.position - new Vector3(0, 0, 4);
		return game.mplayer.TryAttack(game.mplayer.transform.position, Vector3.forward);
	}

	[Fact]
	public void ShotsCoolDownAndKilledEnemiesExplodePayDoubledUnderDoubleMoneyAndGo()
	{
		BeginWave();
		Scene.Run(Scene.FrameTime);
		enemy first = g.currenemys[0], second = g.currenemys[1];
		Assert.True(FireAt(first));
		Assert.False(FireAt(first));
		// HP drops from 50 to 25, so a second hit kills.
		Assert.Equal(25, first.RoleParams.GetVal(EParamType.HP));
		// 0.6 s is past the cooldown.
		Scene.Run(0.6f);
		Assert.True(FireAt(first));
		Assert.NotNull(GameObject.Find("explosion"));
		Assert.Equal((1, 10), (g.reward_ingoldcube, g.reward_insilvercoin));
		Scene.Run(Scene.FrameTime);
		Assert.True(first == null);

		game.mplayer.AddEffect(tankobject.Effects.DOUBLEMONEY, 10);
		Scene.Run(0.6f);
		FireAt(second);
		Scene.Run(0.6f);
		FireAt(second);
		// Doubled, the second kill pays 2 gold and 20 silver: 1+2=3 and 10+20=30.
		Assert.Equal((3, 30), (g.reward_ingoldcube, g.reward_insilvercoin));
	}

	[Fact]
	public void PlayerReportsPositionCellMoveAndHPAndDiesIntoTheEndDialog()
	{
		MovePlayer(7, 3);
		Assert.Equal(new Vector3(7, 0, 3), game.playerPosition);
		// The map cell is the position halved and truncated: 7/2 gives 3 and 3/2 gives 1.
		Assert.Equal((3f, 1f), (game.playerOnMapPosition.x, game.playerOnMapPosition.y));
		Assert.Equal(new Vector3(-13, 0, -3).normalized, game.playerMoveVector);
		Scene.Run(Scene.FrameTime);
		Assert.Equal(Vector3.zero, game.playerMoveVector);

		game.mplayer.RoleParams.SetVal(EParamType.HP, 40);
		// 40 HP giving 0.4 means a full HP of 100.
		Assert.Equal(0.4f, game.playerHPprogress);
		game.mplayer.RoleParams.SetVal(EParamType.HP, 0);
		Assert.NotNull(GameObject.Find("explosion"));
		Assert.False(game.mplayer.gameObject.activeSelf);
		// The end dialog must appear between 0.7 s and 0.9 s after death.
		Scene.Run(0.7f);
		Assert.False(g.dlgEndgame.activeSelf);
		Scene.Run(0.2f);
		Assert.True(g.dlgEndgame.activeSelf);
	}

	[Fact]
	public void LabelsShowEnemyCountAndGoldCubes()
	{
		GData.goldcube = 7;
		BeginWave();
		Scene.Run(1.1f);
		Assert.Equal("2", Scene.Label("lblEnemies"));
		Assert.Equal("7", Scene.Label("lblGoldcubes"));
	}

	[Fact]
	public void RadarZoneHidesATankInsideIt()
	{
		MovePlayer(20, 20);
		Assert.False(game.mplayer.m_radarMarker.activeSelf);
		MovePlayer(30, 10);
		Assert.True(game.mplayer.m_radarMarker.activeSelf);
	}

	[Fact]
	public void HomeZoneShowsUpgradesAndHomeBasePausesGameTimeOnly()
	{
		Assert.True(g.btnUpgrade.activeSelf && g.btnUpgrade2.activeSelf);
		MovePlayer(30, 30);
		Assert.False(g.btnUpgrade.activeSelf || g.btnUpgrade2.activeSelf);

		g.OnHomeBaseOpen();
		// Time.time must stay frozen while independentTimer grows by exactly 2.
		float time = Time.time, timer = g.independentTimer;
		Scene.Run(2.1f);
		Assert.True(g.dlgHomebase.activeSelf);
		Assert.Equal(time, Time.time);
		Assert.Equal(timer + 2, g.independentTimer);
		g.OnHomeBaseClose();
		Scene.Run(Scene.FrameTime);
		Assert.True(Time.time > time);
	}

	[Fact]
	public void NearbyPointPriceLookupPoolAndInteractors()
	{
		Vector3 p = g.getRandomNearbyPoint(new Vector3(20, 0, 20));
		int x = (int)(p.x / 2), z = (int)(p.z / 2);
		// The point is snapped to its cell centre. For example p.x = 21 gives cell 10 and centre
		// 10*2+1 = 21, and that cell must be free and within 25.
		Assert.Equal(new Vector3(x * 2 + 1, 0, z * 2 + 1), p);
		Assert.Equal(0, g.arrPathfind[x, z]);
		Assert.True((p - new Vector3(20, 0, 20)).magnitude <= 25);
		// A far point comes back unchanged.
		Assert.Equal(new Vector3(100, 0, 100), g.getRandomNearbyPoint(new Vector3(100, 0, 100)));
		Assert.Equal("upgrade_cannon", game.getPriceByName("upgrade_cannon").itemname.Value);
		Assert.Null(game.getPriceByName("nothing"));

		Assert.True(g.DestructibleEnvPoolObjReleased);
		// Repeated reads of the pool return one object, and only one pool object exists in the
		// scene.
		Assert.Same(g.DestructibleEnvPool, g.DestructibleEnvPool);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<DestructibleEnvPoolObj>());

		g.AddInteractor(new Interactor(1, game.mplayer));
		Assert.Single(game.mplayer.GetComponentsInChildren<InteractorView>());
		// The interactor's view is removed again after 1.1 s.
		Scene.Run(1.1f);
		Assert.Empty(game.mplayer.GetComponentsInChildren<InteractorView>());
	}
}
