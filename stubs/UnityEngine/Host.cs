// Stand-in for the Unity engine: its clock, console, saved prefs, and the host's part (not Unity
// API) that runs one frame of the scene and unloads it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<(GameObject obj, float at)> doomed = new List<(GameObject, float)>();
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
		internal static int frame;

		// One frame: the clock, Start, Update, coroutines, agents, triggers, FixedUpdate, destruction.
		public static void Step(float dt)
		{
			frame++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += dt;
			MonoBehaviour[] scripts = Object.FindObjectsOfType<MonoBehaviour>();
			foreach (MonoBehaviour b in scripts.Where(b => !b.started))
			{
				b.started = true;
				if (b.Call("Start") is IEnumerator e) b.StartCoroutine(e);
			}
			foreach (MonoBehaviour b in scripts.Where(b => b.gameObject.activeInHierarchy)) b.Call("Update");
			foreach (Coroutine c in routines.ToArray())
				if (c.owner == null) c.done = true;
				else if (c.frame < frame && Time.time >= c.until && (c.wait == null || c.wait.done)) c.Next();
			routines.RemoveAll(c => c.done);
			foreach (NavMeshAgent a in Object.FindObjectsOfType<NavMeshAgent>()) a.Walk();
			Triggers();
			if (Time.timeScale > 0)
				foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started)) b.Call("FixedUpdate");
			foreach (var d in doomed.Where(d => d.at <= Time.time).ToList())
			{
				doomed.Remove(d);
				DestroyNow(d.obj);
			}
		}

		public static void Unload()
		{
			foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
			routines.Clear();
			doomed.Clear();
			touching.Clear();
			Time.timeScale = 1;
		}

		// Wakes the scripts of an active hierarchy that have not woken yet.
		internal static void Awake(GameObject g)
		{
			if (!g.activeInHierarchy) return;
			foreach (MonoBehaviour b in g.GetComponentsInChildren<MonoBehaviour>().Where(b => !b.awoken && b.gameObject.activeInHierarchy))
			{
				b.awoken = true;
				b.Call("Awake");
			}
		}

		static void DestroyNow(GameObject g)
		{
			if (g.destroyed) return;
			foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
			foreach (Component c in g.components)
			{
				if (c is MonoBehaviour b && b.awoken) b.Call("OnDestroy");
				c.destroyed = true;
			}
			g.destroyed = true;
			g.transform.parent?.children.Remove(g.transform);
			objects.Remove(g);
		}

		// A trigger box that starts or stops overlapping another box tells the scripts of both.
		static void Triggers()
		{
			BoxCollider[] cs = Object.FindObjectsOfType<BoxCollider>();
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < cs.Length; i++)
				for (int j = i + 1; j < cs.Length; j++)
					if ((cs[i].isTrigger || cs[j].isTrigger) && cs[i].Overlaps(cs[j])) now.Add((cs[i], cs[j]));
			foreach (var p in now.Except(touching).ToList()) Tell(p, "OnTriggerEnter");
			foreach (var p in touching.Except(now).ToList()) Tell(p, "OnTriggerExit");
			touching = now;
		}

		static void Tell((BoxCollider a, BoxCollider b) p, string method)
		{
			foreach (var (to, other) in new[] { (p.a, p.b), (p.b, p.a) })
				if (to != null)
					foreach (MonoBehaviour s in to.gameObject.components.OfType<MonoBehaviour>().ToList()) s.Call(method, other);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	public static class Application
	{
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
	}

	// Kept as key=value lines in a plain file in the working directory.
	public static class PlayerPrefs
	{
		const string file = "playerprefs.txt";
		static Dictionary<string, int> prefs = File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void Save() { File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value)); }
	}
}
