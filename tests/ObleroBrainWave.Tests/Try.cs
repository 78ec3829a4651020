// A try as a user makes it: a fresh cache folder, the website stand-in, scenes built by the player, clicks by text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Try
{
	static WebServer.Server web;

	// The website stand-in on a free port, named by the test's own copy of the `clone` file; a limited and a (test-made) premium user.
	public static WebServer.Server Web
	{
		get
		{
			if (web == null)
			{
				string accounts = Path.GetTempFileName();
				File.WriteAllText(accounts, "demo:demo1234\npremium:premium1234\n");
				// Port 0 lets the system choose; the real port is known only after Start.
				web = new WebServer.Server(0, accounts);
				web.Start();
				File.WriteAllText(Application.dataPath + "/ExtRsrc/clone", "127.0.0.1:" + web.Port);
				web.SetPremium("premium");
			}
			return web;
		}
	}

	static System.Diagnostics.Process socat;
	static MindWave.Headset worn;

	// Starts the program from its first scene (or the given one) in a new HOME, so no earlier cache is seen;
	// with a headset stand-in, its port is the `prefport` the program loads.
	public static void Start(string scene = "Start", string mode = null, MindWave.Headset headset = null)
	{
		// The clone file must name the server before the program reads it.
		_ = Web;
		Engine.Reset();
		ResetStatics();
		StopHeadset();
		string home = Path.Combine(Path.GetTempPath(), "oblero-try-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(home);
		// HOME is per process; Cache and everything the program keeps follow it.
		Environment.SetEnvironmentVariable("HOME", home);
		Screen.SetResolution(1280, 800, false);   // the default screen, whatever an earlier try set
		// Needs the new HOME, since it writes prefport into Cache.
		if (headset != null) WearHeadset(headset);
		Scenes.Mode = mode;
		Scenes.Install();
		Engine.LoadLevel(scene);
		Engine.Frame();
	}

	// socat joins two ptys: the stand-in writes one end, the program opens the other; socat ends itself
	// two minutes after the last byte (the test runner may not stop it).
	static void WearHeadset(MindWave.Headset headset, string link = null)
	{
		link ??= Path.Combine(Path.GetTempPath(), "oblero-mw-" + Guid.NewGuid().ToString("N"));
		File.Delete(link); File.Delete(link + ".dev");	// links a killed socat left
		socat = System.Diagnostics.Process.Start("socat", new[] { "-T", "120", "pty,raw,echo=0,link=" + link + ".dev", "pty,raw,echo=0,link=" + link });
		// Waits at most 100 × 50 ms = 5 s for socat to create both links.
		for (int i = 0; i < 100 && !(File.Exists(link) && File.Exists(link + ".dev")); i++) System.Threading.Thread.Sleep(50);
		worn = headset;
		// Background, so it never keeps the runner alive; the IOException when socat is killed
		// ends it quietly.
		new System.Threading.Thread(() => { try { using var s = new FileStream(link + ".dev", FileMode.Open, FileAccess.Write); headset.Run(s); } catch (IOException) {} }) { IsBackground = true }.Start();
		Directory.CreateDirectory(Cache);
		File.WriteAllText(Cache + "prefport", link);
	}

	public static void StopHeadset()
	{
		worn?.Stop();
		if (socat != null && !socat.HasExited) socat.Kill();
		socat = null; worn = null;
	}

	public static string Cache { get { return Environment.GetEnvironmentVariable("HOME") + "/Library/Caches/ObbeMex/ObleroBrainWave/cache/"; } }

	// Runs frames until the condition holds or the time is up.
	public static bool Until(Func<bool> done, float seconds = 20f)
	{
		// Each step runs 0.1 s of engine time, so 20 s is about 200 steps. The final check counts
		// a condition met on the last step.
		for (float t = 0; t < seconds && !done(); t += 0.1f) Engine.Run(0.1f);
		return done();
	}

	public static int Find(string text)
	{
		// Null text or tooltip counts as empty. Gives the first match, or -1.
		return GUIScreen.Controls.FindIndex(c => (c.Text ?? "").Contains(text) || (c.Tooltip ?? "").Contains(text));
	}

	public static bool Shows(string text) { return Find(text) >= 0; }

	// Waits for a control with this text or tooltip, then clicks it.
	public static void Click(string text, float seconds = 20f)
	{
		Assert.True(Until(() => Shows(text), seconds), "no \"" + text + "\" on screen:\n" + GUIScreen.Render());
		GUIScreen.Click(Find(text));
		Engine.Frame();
	}

	public static void Type(string text) { Input.AddInputString(text); Engine.Frame(); Engine.Frame(); }

	public static void Key(string name)
	{
		KeyCode k = Input.KeyFromName(name);
		// Press and release fall in separate frames, so each is seen on its own.
		Input.PressKey(k); Engine.Frame();
		Input.ReleaseKey(k); Engine.Frame();
	}

	// The headset stand-in back on the port the program was given (prefport), as a headset switched off and on again.
	public static void WearHeadsetAgain(MindWave.Headset headset)
	{
		// The same link keeps the program's saved prefport valid.
		string link = File.ReadAllText(Cache + "prefport").Trim();
		StopHeadset();
		WearHeadset(headset, link);
	}

	// Quits and starts the program again on the same cache (HOME kept), as a new process.
	public static void Restart(string scene = "Start")
	{
		// HOME, the server and any headset are kept.
		Engine.Reset();
		ResetStatics();
		Scenes.Install();
		Engine.LoadLevel(scene);
		Engine.Frame();
	}

	// The program's static fields as a new process has them, read before any test runs; each start gives them back
	// (a type's static constructor runs only once in a process, even when invoked again).
	static readonly List<KeyValuePair<FieldInfo, object>> firstStatics = new List<KeyValuePair<FieldInfo, object>>();

	/// <summary>
	/// Runs when the test assembly loads, before any test, so the values are the first ones.
	/// </summary>
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void ReadFirstStatics()
	{
		foreach (Type t in typeof(ApplicationManager).Assembly.GetTypes())
			if (!t.ContainsGenericParameters)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) firstStatics.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
	}

	static void ResetStatics()
	{
		// Reference fields get the same object back; changes made inside that object stay.
		foreach (var kv in firstStatics) kv.Key.SetValue(null, kv.Value);
	}
}
