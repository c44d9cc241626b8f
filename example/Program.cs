// The console host: does Unity's part (start, frames, input, a pause and return) and prints what each
// last frame drew, the field's offscreen included.
using System;
using System.Collections.Generic;
using bririlin.common.cfg;
using bririlin.unity.ui;
using bririlin.unity.util;

public static class Program
{
	/// <summary>
	/// Each command word maps to one bit of a key mask, and the words on one input line are ORed
	/// together. For example, "left up" sends 65536 | 131072 = 196608 in a single press.
	/// </summary>
	private static readonly Dictionary<string, int> Keys = new Dictionary<string, int>
	{
		{ "next", 1 }, { "zoomin", 2 }, { "zoomout", 8 }, { "fast", 16 }, { "walk", 64 }, { "debugwin", 1024 },
		{ "left", 65536 }, { "up", 131072 }, { "right", 262144 }, { "down", 524288 }, { "select", 1048576 },
		{ "soft1", 2097152 }, { "soft2", 4194304 }, { "rhythm", 33554432 }, { "manga", 67108864 },
		{ "desk", 134217728 }, { "sleep", 268435456 }, { "delivery", 536870912 }, { "award", 1073741824 },
	};

	public static void Main(string[] args)
	{
		// Both debug flags follow the single --debug switch and are set before the view is built.
		Config.DEBUG = Config.DEBUG_FAST = Array.IndexOf(args, "--debug") >= 0;
		Language.SetEnglish(Array.IndexOf(args, "--english") >= 0);
		surface.GameView view = new surface.GameView();
		// One Update after Start gives the first Print a frame to show before any input is read.
		view.Start();
		view.Update();
		Print(view);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// A null separator splits on whitespace, and RemoveEmptyEntries keeps repeated spaces
			// from adding tokens.
			string[] t = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			// Without "wait", each line runs exactly one frame. A later "wait" on the same line
			// replaces an earlier one.
			int keys = 0, frames = 1;
			for (int i = 0; i < t.Length; i++)
			{
				int n;
				if (Keys.TryGetValue(t[i], out n)) keys |= n;
				else if (t[i] == "tap" && i + 2 < t.Length) { view.Tap(int.Parse(t[i + 1]), int.Parse(t[i + 2])); i += 2; }
				else if (t[i] == "drag" && i + 2 < t.Length) { view.Drag(int.Parse(t[i + 1]), int.Parse(t[i + 2])); i += 2; }
				else if (t[i] == "pinch" && i + 1 < t.Length) view.Pinch(int.Parse(t[++i]));
				else if (t[i] == "wait" && i + 1 < t.Length) frames = int.Parse(t[++i]);
				else if (t[i] == "resume")
				{
					// A pause followed at once by a resume stands for a return to the app, and the
					// bgm list printed next shows what was played.
					view.OnApplicationPause(true);
					view.OnApplicationPause(false);
					Console.WriteLine("[resume] bgm played " + string.Join(",", main.AppData.GetInstance().sndMana_.playedBgm));
				}
				else if (t[i] == "quit") return;
				else Console.WriteLine("? " + t[i]);
			}
			// The mask is pressed and held for every frame of this line. The hold is then cleared,
			// so keys don't carry over to the next line.
			view.PressKey(keys);
			view.HoldKey(keys);
			for (int f = 0; f < frames; f++) view.Update();
			view.HoldKey(0);
			Print(view);
		}
	}

	private static void Print(surface.GameView view)
	{
		// Only calls with text are printed. A call with an offscreen also has its own calls
		// printed with a "field" prefix.
		foreach (Graphics.Call c in view.GetGraphics().GetCalls())
		{
			if (c.text != null) Console.WriteLine(c.x + "," + c.y + " " + c.text);
			if (c.offscreen == null) continue;
			foreach (Graphics.Call f in c.offscreen.GetGraphics().GetCalls())
			{
				if (f.text != null) Console.WriteLine("field " + f.x + "," + f.y + " " + f.text);
			}
		}
		main.AppData ap = main.AppData.GetInstance();
		// The first queued sub-event window is shown ahead of the work window, and "-" is printed
		// when neither exists.
		resource.EventWindow w = ap.subEvent.Size() > 0 ? (resource.EventWindow)ap.subEvent.ElementAt(0) : ap.workWindow_;
		string[] soft = Canvas.GetInstance().GetSoftLabel();
		Console.WriteLine("[window " + (w != null ? "" + w.GetWindowType() : "-") + "] " + ap.player.stateList[3] + "/" + ap.player.stateList[4]
			+ " " + ap.player.stateList[5] + ":00 money " + ap.player.haveMoney + " soft " + soft[0] + "|" + soft[1]);
		Console.WriteLine("--");
	}
}
