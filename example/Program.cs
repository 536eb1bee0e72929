using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using dorveno;
using dorveno.ui;
using dorveno.wboglobal;

// The start: does the host's part that Unity would do. It loads the scene, then reads commands,
// one a line, from standard input and runs the game's frames between them.
GData.selectedDungeonDBID = args.Length > 0 ? int.Parse(args[0]) : 1;
game g = Scene.Load();
Scene.Run(Scene.FrameTime);
Console.WriteLine("commands: wait S | click begin|next|home|close | move X Z | fire X Z | state");

string line;
while ((line = Console.ReadLine()) != null)
{
	string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	float[] n = w.Skip(1).Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray();
	string command = w.Length == 0 ? "" : w[0] + (w.Length > 1 && w[0] == "click" ? " " + w[1] : "");
	Vector3 pos = game.mplayer.transform.position;
	if (command == "wait" && n.Length == 1)
		Scene.Run(n[0]);
	else if (command == "click begin")
		Press(g.dlgBeginwave, () => g.dlgBeginwave.GetComponent<beginwavedlg>().OnStartClick());
	else if (command == "click next")
		Press(g.dlgEndwave, () => g.dlgEndwave.GetComponent<endwavedlg>().OnStartClick());
	else if (command == "click home")
		g.OnHomeBaseOpen();
	else if (command == "click close")
		Press(g.dlgHomebase, g.OnHomeBaseClose);
	else if (command == "move" && n.Length == 2)
		game.mplayer.transform.position = new Vector3(n[0], 0, n[1]);
	else if (command == "fire" && n.Length == 2)
		Console.WriteLine(game.mplayer.TryAttack(pos, new Vector3(n[0], 0, n[1]) - pos) ? "fired" : "the cannon is cooling down");
	else if (command == "state")
	{
		Console.WriteLine("wave " + game.currentWave + " of " + g.getWaveCount(game.dungeonID) + ", enemies label " + Scene.Label("lblEnemies")
			+ ", gold cubes label " + Scene.Label("lblGoldcubes") + ", player HP " + Math.Round(game.playerHPprogress * 100) + "% at " + pos
			+ ", rewards " + g.reward_ingoldcube + " gold cubes, " + g.reward_insilvercoin + " silver coins");
		Console.WriteLine("enemies at: " + string.Join(" ", g.currenemys?.Where(e => e != null).Select(e => e.transform.position) ?? new Vector3[0]));
		Console.WriteLine("shown: " + string.Join(" ", new[] { g.dlgBeginwave, g.dlgEndwave, g.dlgEndgame, g.dlgHomebase, g.btnUpgrade, g.btnUpgrade2 }.Where(d => d.activeSelf).Select(d => d.name)));
	}
	else if (command != "")
		Console.WriteLine("unknown command: " + line);
}

static void Press(GameObject dialog, Action click)
{
	if (dialog.activeSelf)
		click();
	else
		Console.WriteLine(dialog.name + " is not shown");
}
