using System;
using UnityEngine;
using UnityEngine.UI;
using dorveno;
using dorveno.ui;
using dorveno.UI.MiniMap;
using LevelObjects;

/// <summary>
/// Builds the scene that Unity would load, blank placeholders wired as the inspector would, and
/// runs its frames through the engine stand-in.
/// </summary>
public static class Scene
{
	public const float FrameTime = 0.02f;

	static GameObject Make(string name, Transform parent, float x = 0, float z = 0, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(x, 0, z);
		return go;
	}

	static BoxCollider Box(GameObject go, float size, bool trigger = false)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(size, 2, size);
		box.isTrigger = trigger;
		return box;
	}

	static TankView MakeTankView(string name, Transform prefabs)
	{
		GameObject view = Make(name, prefabs);
		Box(view, 3);
		TankView tank = view.AddComponent<TankView>();
		tank.m_body = Make("body", view.transform).transform;
		tank.m_cannon = Make("cannon", view.transform).transform;
		tank.m_cannon.localPosition = new Vector3(0, 0.5f, 0);
		tank.m_bulletSpawn = Make("bulletspawn", tank.m_cannon).transform;
		tank.m_bodyRenderer = tank.m_body.gameObject.AddComponent<Renderer>();
		tank.m_bodyRenderer.materials = new[] { new Material() };
		return tank;
	}

	/// <summary>The map is 20 x 20 cells of 2 units, so the playing field spans 0..40 on x and z.</summary>
	public static game Load()
	{
		Map map = Make("Map", null).AddComponent<Map>();
		map.width = map.height = 20;
		map.cellSize = 2;
		map.m_blocked = new bool[400];
		foreach (int cell in new[] { 5 * 20 + 5, 5 * 20 + 6, 14 * 20 + 14, 10 * 20 + 3 }) map.m_blocked[cell] = true;
		Make("MiniMap", null).AddComponent<View>();

		Transform canvas = Make("Canvas", null).AddComponent<Canvas>().transform;
		GameObject[] dialogs = new GameObject[6];
		string[] names = { "dlgBeginwave", "dlgEndwave", "dlgEndgame", "dlgHomebase", "btnUpgrade", "btnUpgrade2" };
		for (int i = 0; i < dialogs.Length; i++) dialogs[i] = Make(names[i], canvas, active: false);
		dialogs[0].AddComponent<beginwavedlg>();
		dialogs[1].AddComponent<endwavedlg>();
		GameObject enemies = Make("lblEnemies", canvas);
		enemies.AddComponent<Text>();
		enemies.AddComponent<enemyscount_update>();
		GameObject gold = Make("lblGoldcubes", canvas);
		gold.AddComponent<Text>();
		gold.AddComponent<goldcube_update>();

		GameObject home = Make("spawnpoint", null, 20, 6);
		Box(home, 8, true);
		home.AddComponent<spawnpoint>();
		foreach (float x in new[] { 6f, 20f, 34f }) Make("BotSpawnPoint", null, x, 34).AddComponent<BotSpawnPoint>();
		foreach (float x in new[] { 8f, 32f }) Make("bonus", null, x, 20).AddComponent<bonus>();
		Box(Make("radarzone", null, 20, 20), 6).gameObject.AddComponent<hidefromradar>();

		Transform prefabs = Make("prefabs", null, active: false).transform;
		Transform explosion = Make("explosion", prefabs).transform;
		GameObject pl = Make("player", prefabs);
		Box(pl, 3);
		player p = pl.AddComponent<player>();
		p.m_radarMarker = Make("marker", pl.transform);
		p.explosionEffect = explosion;
		GameObject en = Make("enemy", prefabs);
		en.AddComponent<AudioSource>();
		en.AddComponent<NavMeshAgent>();
		enemy e = en.AddComponent<enemy>();
		e.m_radarMarker = Make("marker", en.transform);
		e.explosionEffect = explosion;
		Factory factory = Make("Factory", null).AddComponent<Factory>();
		factory.m_tanks = new[] { MakeTankView("tank0", prefabs), MakeTankView("tank1", prefabs) };
		factory.m_prefabs = new[] { pl.transform, en.transform, explosion };

		GameObject go = Make("game", null, active: false);
		game g = go.AddComponent<game>();
		g.dlgBeginwave = dialogs[0];
		g.dlgEndwave = dialogs[1];
		g.dlgEndgame = dialogs[2];
		g.dlgHomebase = dialogs[3];
		g.btnUpgrade = dialogs[4];
		g.btnUpgrade2 = dialogs[5];
		g.m_destructablePoolPerf = Make("pool", prefabs).AddComponent<DestructibleEnvPoolObj>();
		go.SetActive(true);
		return g;
	}

	public static void Run(float seconds)
	{
		for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
			Host.Step(FrameTime);
	}

	public static string Label(string name)
	{
		return GameObject.Find(name).GetComponent<Text>().text;
	}
}
