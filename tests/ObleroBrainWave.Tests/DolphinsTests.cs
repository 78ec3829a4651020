// Dolphin MindMeld (DolphinsApp, MainD Simple): dolphins answering the headset's bands, choosing and steering, recording and upload, sample limit.
using System;
using System.IO;
using System.Linq;
using MindWave;
using UnityEngine;
using Xunit;

public class DolphinsTests
{
	// From the first scene, signed in; a full account goes on through the main menu into the dolphins.
	static void SignIn(string user, string password, Headset headset)
	{
		Try.Start(headset: headset);
		Try.Click("Next");
		Try.Click("I have a headset");
		Try.Click("Skip");
		Assert.True(Try.Until(() => Try.Shows("Sign in")));
		Assert.True(Try.Until(() => !Try.Shows("splashScreenTexture"), 12), GUIScreen.Render());
		SignInTests.SignIn(user, password);
	}

	static void ToDolphins(Headset headset)
	{
		SignIn("premium", "premium1234", headset);
		Try.Click("Dolphin MindMeld", 15);
		Assert.True(Try.Until(() => Application.loadedLevelName == "DolphinsApp"));
	}

	static Transform Dolphin(int i) { return GameObject.Find("dolphin@swim" + i).transform; }

	static bool Plays(int i) { return Dolphin(i).GetComponent<DolphinAnimating>().inFrontOfCamera; }

	// The stored sessions' fields on the website stand-in.
	static string[] Stored() { return Directory.GetFiles(Try.Web.DataDir, "fields.txt", SearchOption.AllDirectories).Select(File.ReadAllText).ToArray(); }

	// The seconds the results table shows for a row (Joy, Inner Calm, Attention) in a range ("0-25%" ...).
	static int Seconds(string row, string range)
	{
		var cs = GUIScreen.Controls;
		int r = cs.FindIndex(cs.FindIndex(c => c.Text == "Session results"), c => c.Text == row);
		return int.Parse(cs[cs.FindIndex(r, c => c.Text.Trim() == range) + 1].Text.Replace(" s", ""));
	}

	[Fact]
	public void HighAlphaBringsItsDolphinToPlayAndARecordedSessionUploads()
	{
		SignIn("premium", "premium1234", new Headset { Amplitudes = new double[] { 10, 10, 60, 10, 5 } });
		Screen.SetResolution(3840, 2160, true);   // on a 4K display
		Engine.Frame();
		Try.Click("Dolphin MindMeld", 15);
		Assert.True(Try.Until(() => Application.loadedLevelName == "DolphinsApp"));
		Try.Click("Start recording");
		Try.Click("Select a tone");
		Assert.True(Try.Shows("Joy tone"), GUIScreen.Render());   // a button of no width is not drawn
		Try.Click("Select a tone");
		Assert.True(Try.Until(() => Plays(3), 15), GUIScreen.Render());
		Assert.True(Vector3.Distance(Dolphin(3).position, GameObject.Find("PlayZone3").transform.position) < 8);
		Assert.DoesNotContain(new[] { 1, 2, 4, 5 }, Plays);
		Assert.True(Try.Until(() => GUIScreen.Controls.Any(c => c.Kind == "Label" && c.Text.Contains("Alpha") && c.Text != "Alpha")), GUIScreen.Render());
		// The next message, the alpha dolphin's being used, tells of a low band.
		string[] low = new[] { "delta", "theta", "alpha", "beta", "gamma" }.SelectMany(b => new[] { 0, 1 }.Select(i => Translation.getTr("pr_message." + b + "_negative_" + i))).ToArray();
		Assert.True(Try.Until(() => GUIScreen.Controls.Any(c => c.Kind == "Label" && low.Contains(c.Text)), 30), GUIScreen.Render());

		int before = Stored().Length;
		Try.Click("Main menu");
		Try.Click("Yes");
		Assert.True(Try.Until(() => Try.Shows("Back to menu")), GUIScreen.Render());
		Assert.Equal("Session results", GUIScreen.Controls.First(c => c.Kind == "Window").Text);
		Assert.Contains(Stored(), f => f.Contains("title=Dolphin MindMeld session") && f.Contains("user_id=2"));
		Assert.Equal(before + 1, Stored().Length);
		Try.Click("Back to menu");
		Assert.True(Try.Until(() => Try.Shows("Dolphin MindMeld")), GUIScreen.Render());
	}

	// Started at the scene with nobody signed in: the headset button connects, the save asks for the account
	// (this client's own login; with the website down it says so and takes the next try), and the table counts
	// each logged second in the range of its joy, inner calm and attention.
	[Fact]
	public void ResultsTableCountsEachSecondInItsRangeAfterTheScenesOwnSignIn()
	{
		ApplicationManager.thisBuildSelection = ApplicationManager.BuildSelection.BUILD_UNKNOWN;   // as in a fresh program
		Mindset.MindsetConnection.preferredPortName = string.Empty;
		// Relative band powers 0.5, 0.05, 0.21, 0.1, 0.14: inner calm 2 x delta = 1, attention theta + beta = 0.375, joy 0.69.
		Try.Start("DolphinsApp", headset: new Headset { Amplitudes = new double[] { 70.7, 22.4, 45.8, 31.6, 37.4 } });
		int before = Stored().Length;
		Try.Click("Click to try again");
		Assert.True(Try.Until(() => Try.Shows("Start recording")), GUIScreen.Render());
		Engine.Run(3);
		Try.Click("Start recording");
		Engine.Run(4);
		Try.Key("escape");
		Try.Click("Yes");
		Assert.True(Try.Until(() => Try.Shows("Sign in to your account")), GUIScreen.Render());
		GUIScreen.Click(GUIScreen.Controls.FindIndex(c => c.Kind == "TextField"));
		Try.Type("premium");
		GUIScreen.Click(GUIScreen.Controls.FindIndex(c => c.Kind == "PasswordField"));
		Try.Type("premium123");
		Try.Web.Stop();
		try {
			Try.Click("OK");
			Assert.True(Try.Until(() => Try.Shows("Could not reach the server")), GUIScreen.Render());
		} finally {
			Try.Web.Start();
		}
		Try.Click("OK");
		Assert.True(Try.Until(() => Try.Shows("Wrong password")), GUIScreen.Render());
		GUIScreen.Click(GUIScreen.Controls.FindIndex(c => c.Kind == "PasswordField"));
		Try.Type("4");
		Try.Click("OK");
		Assert.True(Try.Until(() => Try.Shows("Back to menu")), GUIScreen.Render());
		Assert.Equal(before + 1, Stored().Length);

		// Each logged second counts once in every row; the first second also holds the log's blank start, so it may fall lower.
		string[] ranges = { "0-25%", "26-50%", "51-75%", "76-100%" };
		int total = ranges.Sum(r => Seconds("Joy", r));
		Assert.True(total >= 2, GUIScreen.Render());
		foreach (var (row, range) in new[] { ("Joy", 2), ("Inner Calm", 3), ("Attention", 1) }) {
			Assert.Equal(total, ranges.Sum(r => Seconds(row, r)));
			Assert.True(Seconds(row, ranges[range]) >= total - 1, row + "\n" + GUIScreen.Render());
			Assert.All(ranges.Skip(range + 1), r => Assert.Equal(0, Seconds(row, r)));
		}
	}

	// A long session (eight minutes' samples more) and an upload with the website down: the retry, website back,
	// uploads each logged second once, and the table counts each once.
	[Fact]
	public void LongSessionsFailedUploadIsRetriedWithEachSecondOnceInTheFileAndTheTable()
	{
		ToDolphins(new Headset { Amplitudes = new double[] { 70.7, 22.4, 45.8, 31.6, 37.4 } });
		Try.Click("Start recording");
		Engine.Run(2);
		var data = GameObject.Find("MainObject").GetComponent<MainD>().mindsetConnection.Data;
		var log = GameObject.Find("MainObject").GetComponent<CollectAndSendDataD>();
		for (int i = 0; i < 4000; i++) log.UpdateLog(data.GetWeightedDataValues(), data.GetAdditionalLogData());   // as SelectDolphin passes each one
		Engine.Run(3);
		int before = Stored().Length;
		Try.Web.Stop();
		try {
			Try.Click("Main menu");
			Try.Click("Yes");
			Assert.True(Try.Until(() => Try.Shows("Retry")), GUIScreen.Render());
		} finally {
			Try.Web.Start();
		}
		Try.Click("Retry");
		Assert.True(Try.Until(() => Stored().Length == before + 1), GUIScreen.Render());
		string dir = Directory.GetDirectories(Try.Web.DataDir).OrderBy(d => int.Parse(Path.GetFileName(d))).Last();
		string[] times = File.ReadAllLines(dir + "/data.csv").Select(l => l.Split(';')[0]).ToArray();
		Assert.True(times.Length >= 3, string.Join(",", times));
		Assert.Equal(times.Length, times.Distinct().Count());
		Assert.Equal(times.Length, new[] { "0-25%", "26-50%", "51-75%", "76-100%" }.Sum(r => Seconds("Joy", r)));
	}

	[Fact]
	public void KeysAndAClickChooseTheFollowedDolphinThatTheCameraFollowsAndTheKeysSteer()
	{
		ToDolphins(new Headset { Amplitudes = new double[] { 10, 10, 60, 10, 5 } });
		Try.Click("Continue without recording");
		var chosen = GameObject.Find("Dolphins").GetComponent<SelectDolphin>();
		foreach (var (key, number) in new[] { ("2", 1), ("]", 2), ("[", 1), ("[", 0), ("[", 4), ("]", 0), ("5", 4) }) {
			Try.Key(key);
			Assert.Equal(number, chosen.newDolphinNumber);
		}
		KeyCode next = Input.KeyFromName("]");   // held for a few frames: one dolphin on, not one a frame
		Input.PressKey(next);
		Engine.Frame(); Engine.Frame(); Engine.Frame();
		Input.ReleaseKey(next); Engine.Frame();
		Assert.Equal(0, chosen.newDolphinNumber);
		Assert.True(Try.Until(() => Plays(3), 15), GUIScreen.Render());
		Input.SetMousePosition(Camera.main.WorldToScreenPoint(Dolphin(3).position));
		Input.SetMouseButton(0, true); Engine.Frame();
		Input.SetMouseButton(0, false); Engine.Frame();
		Assert.Equal(2, chosen.newDolphinNumber);

		// c: around the ocean, then behind the chosen dolphin, then back to the fixed camera.
		var cameraMode = GameObject.Find("Main Camera").GetComponent<SelectCameraMode>();
		Transform camera = Camera.main.transform;
		Vector3 home = camera.position;
		Try.Key("c");
		Assert.Equal(1, cameraMode.cameraIndex);
		Try.Key("c");
		Assert.Equal(2, cameraMode.cameraIndex);
		Assert.True(Try.Until(() => Vector3.Distance(camera.position, Dolphin(3).position) < 10, 8));
		Try.Key("c");
		Assert.Equal(0, cameraMode.cameraIndex);
		Assert.Equal(home, camera.position);

		// Space stops the chosen dolphin; the up arrow drives it ahead (from a stop, at 0.8 a second squared).
		Input.PressKey(KeyCode.Space);
		Engine.Run(3);
		Vector3 at = Dolphin(3).position;
		Engine.Run(1);
		Input.ReleaseKey(KeyCode.Space);
		Assert.True(Vector3.Distance(at, Dolphin(3).position) < 0.2f);
		Vector3 ahead = Dolphin(3).TransformDirection(Vector3.forward);
		at = Dolphin(3).position;
		Input.PressKey(KeyCode.UpArrow);
		Engine.Run(1.5f);
		Input.ReleaseKey(KeyCode.UpArrow);
		Vector3 moved = Dolphin(3).position - at;
		Assert.True(moved.magnitude > 0.3f && Vector3.Dot(moved.normalized, ahead) > 0.95f, moved + " " + ahead);

		// Without recording, Esc leaves for the main menu.
		Try.Key("escape");
		Assert.True(Try.Until(() => Try.Shows("Dolphin MindMeld")), GUIScreen.Render());
	}

	// The sample build (a limited account) has no menu to the dolphins: the scene is loaded as the player builds it.
	[Fact]
	public void SampleBuildStopsTheSessionAfterSixtySecondsWithTheUpgradeLink()
	{
		SignIn("demo", "demo1234", new Headset { Amplitudes = new double[] { 10, 10, 60, 10, 5 } });
		Assert.True(Try.Until(() => Try.Shows("Upgrade")), GUIScreen.Render());
		Assert.Equal(ApplicationManager.BuildSelection.BUILD_SAMPLE, ApplicationManager.thisBuildSelection);
		Engine.LoadLevel("DolphinsApp");
		Engine.Frame();
		Assert.True(Try.Until(() => Try.Shows("Each dolphin plays")), GUIScreen.Render());   // started on connecting, unrecorded
		float started = Time.time;
		Assert.False(Try.Shows("Start recording"));
		var chosen = GameObject.Find("Dolphins").GetComponent<SelectDolphin>();
		Try.Key("2");
		Assert.Equal(1, chosen.newDolphinNumber);

		Assert.True(Try.Until(() => Try.Shows("sample session has ended"), 70), GUIScreen.Render());
		Assert.True(Time.time - started >= 59);
		Assert.False(GameObject.Find("MainObject").GetComponent<MainD>().GetThreadState());
		Try.Key("4");
		Assert.Equal(1, chosen.newDolphinNumber);

		Assert.Contains("redirect=dashboard/payments-new.php", SignInTests.Printed(() => Try.Click("Click here to upgrade")));
		Assert.True(Try.Until(() => Application.loadedLevelName == "MainScene"), GUIScreen.Render());
	}
}
