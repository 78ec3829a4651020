// The start: does Unity's part (builds the scenes, runs the frame loop) and follows a script on standard input.
// dotnet run --project player -- [SCENE] [--mode APPMODE]; lines: wait S, screen, click N|TEXT, hover N|TEXT,
// type TEXT, key NAME, hold NAME S, press NAME, release NAME, quit (TEXT: a text, tooltip or kind such as PasswordField).
// End of input quits.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string scene = "Start";
		for (int i = 0; i < args.Length; i++) {
			// --mode takes the next argument, and any other argument becomes the scene, with the
			// last one winning.
			if (args[i] == "--mode" && i + 1 < args.Length) Scenes.Mode = args[++i];
			else scene = args[i];
		}
		// Exit code 2 is for an unknown scene or mode.
		if (!Scenes.Names.Contains(scene) || (Scenes.Mode != null && !Scenes.IsMode(Scenes.Mode))) {
			Console.Error.WriteLine("usage: player [" + string.Join("|", Scenes.Names) + "] [--mode APPMODE]");
			return 2;
		}
		Scenes.Install();
		Engine.LoadLevel(scene);
		// One frame runs before the script is read, so the first screen is built.
		Engine.Frame();
		string line;
		while (!Engine.HasQuit && (line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			if (!Do(cmd, arg)) Console.Error.WriteLine("player: cannot do: " + line);
		}
		if (!Engine.HasQuit) Quit();
		// Exit code 0 means the program quit, 1 means it was still running after the quit loop.
		return Engine.HasQuit ? 0 : 1;
	}

	static bool Do(string cmd, string arg)
	{
		switch (cmd) {
		case "wait": {
			if (!Seconds(arg, out float s)) return false;
			Engine.Run(s);
			return true;
		}
		case "screen":
			Console.Write(GUIScreen.Render());
			return true;
		case "click":
		case "hover": {
			int n = Control(arg);
			if (n < 0) return false;
			if (cmd == "click") GUIScreen.Click(n);
			else {
				Rect r = GUIScreen.Controls[n].Rect;
				// Unity counts mouse y from the bottom of the screen and GUI rects from the top,
				// so the centre's y is flipped against Screen.height.
				Input.SetMousePosition(new Vector3(r.center.x, Screen.height - r.center.y, 0f));
			}
			Frames(2);
			return true;
		}
		case "type":
			Input.AddInputString(arg);
			Frames(2);
			return true;
		case "key":
		case "hold": {
			string[] a = arg.Split(' ');
			KeyCode k = Key(a[0]);
			float s = 0f;
			// hold needs seconds as its second word, while key ignores any extra words.
			if (k == KeyCode.None || (cmd == "hold" && (a.Length < 2 || !Seconds(a[1], out s)))) return false;
			Input.PressKey(k);
			if (cmd == "hold") Engine.Run(s);
			else Frames(1);
			Input.ReleaseKey(k);
			Frames(1);
			return true;
		}
		case "press":    // held down over the lines that follow, until release (Q while typing "settings")
		case "release": {
			KeyCode k = Key(arg);
			if (k == KeyCode.None) return false;
			if (cmd == "press") Input.PressKey(k); else Input.ReleaseKey(k);
			Frames(1);
			return true;
		}
		case "quit":
			Quit();
			return true;
		}
		return false;
	}

	// Quits as the program does (the scripts may first show LogoFinal and quit again themselves).
	static void Quit()
	{
		Application.Quit();
		// Runs frames at 60 per second for at most 60 * 30 = 1800 frames, which is 30 seconds of
		// game time. This lets a delayed quit that first waits some seconds finish, and it stops
		// as soon as HasQuit is set.
		for (int i = 0; i < 60 * 30 && !Engine.HasQuit; i++) Engine.Run(1f / 60f);
	}

	// The control by its number on the screen listing, or by its text, tooltip or kind (exact first, then a part of the text or tooltip).
	static int Control(string arg)
	{
		int n;
		var cs = GUIScreen.Controls;
		// A number is always taken as an index, and an out-of-range one gives -1, so a control
		// whose text is only digits cannot be matched by that text.
		if (int.TryParse(arg, out n)) return n >= 0 && n < cs.Count ? n : -1;
		Func<string, bool> exact = s => string.Equals(s?.Trim(), arg, StringComparison.OrdinalIgnoreCase);
		Func<string, bool> part = s => s != null && s.IndexOf(arg, StringComparison.OrdinalIgnoreCase) >= 0;
		n = cs.FindIndex(c => exact(c.Text) || exact(c.Tooltip) || exact(c.Kind));
		// An exact match on text, tooltip or kind wins over a partial one, the first in listing
		// order is chosen, and -1 means no match.
		return n >= 0 ? n : cs.FindIndex(c => part(c.Text) || part(c.Tooltip));
	}

	// The key by its Unity name; None for a name Unity does not know (Input.KeyFromName throws, as Unity does).
	static KeyCode Key(string name)
	{
		try { return Input.KeyFromName(name); } catch (ArgumentException) { return KeyCode.None; }
	}

	static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

	/// <summary>
	/// Invariant culture makes "0.5" parse the same on every locale.
	/// </summary>
	static bool Seconds(string s, out float seconds) { return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds); }
}
