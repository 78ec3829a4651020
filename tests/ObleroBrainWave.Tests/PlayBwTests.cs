using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlayBwTests
{
	// Alpha leads; the website's flags stop the media while delta is above 60%.
	static readonly double[] calm = { 10, 10, 60, 10, 10 }, deltaHigh = { 400, 10, 10, 10, 10 };

	// A premium user with the headset on signs in, turns the given Help > Settings on (in the main menu only)
	// and starts the first purchased MindMedia, Inner Calm Meditation.
	static MindWave.Headset ToMindMedia(params string[] settings)
	{
		// A copy, so the tests that replace the headset's amplitudes never alter calm itself.
		var headset = new MindWave.Headset { Amplitudes = (double[])calm.Clone() };
		Try.Start(headset: headset);
		Try.Click("Next");
		Try.Click("I have a headset");
		Try.Click("Skip");
		Assert.True(Try.Until(() => Try.Shows("Sign in") && GUIScreen.Controls.Any(c => c.Kind == "PasswordField")));
		SignInTests.SignIn("premium", "premium1234");
		Assert.True(Try.Until(() => Try.Shows("Select MindMedia")), GUIScreen.Render());
		if (settings.Length > 0) {
			Try.Click("helpTooltip");   // the help menu stays open while the mouse is over it
			Rect tab = GUIScreen.Controls[Try.Find("Settings")].Rect;   // its right end: the menu's View records lies under the rest
			// GUI rects count y from the top and mouse positions from the bottom, hence
			// Screen.height minus the centre.
			Input.SetMousePosition(new Vector3(tab.xMax - 10, Screen.height - tab.center.y, 0));
			// Press and release go in separate frames, so the GUI sees both.
			Input.SetMouseButton(0, true); Engine.Frame();
			Input.SetMouseButton(0, false); Engine.Frame();
		}
		foreach (string s in settings) {
			Assert.True(Try.Until(() => Setting(s) >= 0), GUIScreen.Render());
			// This relies on the Off/On button being the control right after its label.
			GUIScreen.Click(Setting(s) + 1);   // its Off/On button beside it
			Assert.Equal("On", GUIScreen.Controls[Setting(s) + 1].Text);
		}
		Try.Click("Select MindMedia");
		Try.Click("Inner Calm Meditation");
		// "00:01 /" in the timer shows the media has started.
		Assert.True(Try.Until(() => Application.loadedLevelName == "PlayBwApp" && Try.Shows("00:01 /")), GUIScreen.Render());
		return headset;
	}

	static int Setting(string name) { return GUIScreen.Controls.FindIndex(c => c.Kind == "Label" && c.Text == name); }

	// A helix's height in % as its label shows it.
	static int Helix(string band)
	{
		GUIScreen.Control c = GUIScreen.Controls.FirstOrDefault(l => l.Text.EndsWith("%\n" + band));
		// -1 when no label ends in "%\n" and the band, as while F2 hides the helixes. "42%\nAlpha"
		// reads as 42.
		return c == null ? -1 : int.Parse(c.Text.Substring(0, c.Text.IndexOf('%')));
	}

	static string Timer() { return GUIScreen.Controls.First(c => c.Text.Contains(" / ")).Text; }

	// Stops the media from the save button (partial play), answers Yes and saves it under the media's name.
	static void SavePartialPlay()
	{
		Try.Click("Save session");
		Assert.True(Try.Until(() => Try.Shows("not finished")));
		Try.Click("Yes");
		Try.Click("OK");
	}

	static string[] Uploaded(string session) { return File.ReadAllLines(Path.Combine(Try.Web.DataDir, session, "data.csv")); }

	[Fact]
	public void MindMediaPlaysUnderBrainwaveControlAndItsSessionUploadsWithFeedback()
	{
		MindWave.Headset headset = ToMindMedia("Playback control");
		Assert.Contains(GUIScreen.Controls, c => c.Kind == "Texture" && c.Text == "9");   // the media (id 9) on the player screen
		Assert.True(Try.Until(() => Helix("Alpha") > 20, 10), GUIScreen.Render());
		Assert.Equal(3, GUIScreen.Controls.Count(c => c.Kind == "Scrollbar"));   // the attention, joy and inner calm meters
		// F2 hides the helix labels and a second F2 shows them again.
		Try.Key("f2");
		Assert.Equal(-1, Helix("Alpha"));
		Try.Key("f2");
		Assert.True(Helix("Alpha") >= 0);

		headset.Amplitudes = (double[])deltaHigh.Clone();
		Assert.True(Try.Until(() => Try.Shows("Keep Delta below 60%"), 8), GUIScreen.Render());
		string paused = Timer();
		// The timer is unchanged after 1.2 s, so the media is stopped.
		Engine.Run(1.2f);
		Assert.Equal(paused, Timer());
		headset.Amplitudes = (double[])calm.Clone();
		Assert.True(Try.Until(() => !Try.Shows("Keep Delta") && Timer() != paused, 8), GUIScreen.Render());

		SavePartialPlay();
		// In this verbatim string \\n matches a literal backslash and n in the rendered text, not
		// a line break.
		string feedback = @"Session (\d+): Inner Calm Meditation\\n\\nOver (\d+) seconds your average attention";
		Assert.True(Try.Until(() => Try.Shows("Back to menu") && Regex.IsMatch(GUIScreen.Render(), feedback)), GUIScreen.Render());
		Match m = Regex.Match(GUIScreen.Render(), feedback);
		string[] rows = Uploaded(m.Groups[1].Value);
		// One uploaded row for each second the feedback reports.
		Assert.Equal(int.Parse(m.Groups[2].Value), rows.Length);
		// Every row's second field is the media id 9.
		Assert.All(rows, r => Assert.StartsWith(r.Split(';')[0] + ";9;", r));   // media time; media id
		Assert.Contains("title=Inner Calm Meditation", File.ReadAllText(Path.Combine(Try.Web.DataDir, m.Groups[1].Value, "fields.txt")));
		Try.Click("Back to menu");
		Assert.True(Try.Until(() => Try.Shows("View records")));
	}

	// The toy under the mouse follows the keys and the signal: with a poor signal its ball sinks.
	[Fact]
	public void ActiveToySinksWithAPoorSignal()
	{
		MindWave.Headset headset = ToMindMedia();
		headset.PoorSignal = 200;
		Input.SetMousePosition(GameObject.Find("CameraHelixes").GetComponent<Camera>().WorldToScreenPoint(GameObject.Find("Toy3").transform.position));
		Assert.True(Try.Until(() => Helix("Alpha") == 0, 10), GUIScreen.Render());
		Engine.Run(3);
		Assert.Equal(0, Helix("Alpha"));
	}

	// The media's end asks to save the finished session; the feedback carries the CPT's answer to the red X (Space).
	[Fact]
	public void FinishedMediaIsSavedWithTheCptResults()
	{
		// Shortens the first purchased media to 4 s; the finally block puts back 300 for the other
		// tests.
		Try.Web.Purchased[0].seconds = 4;
		try {
			ToMindMedia("CPT test");
			Try.Key("space");   // the red X of the flag at 00:00 shows for a second: its answer is still taken just after
			Assert.True(Try.Until(() => Try.Shows("The MindMedia has finished"), 6), GUIScreen.Render());
			Assert.Equal("00:04 / 00:04", Timer());
			Try.Click("Yes");
			Try.Click("OK");
			Assert.True(Try.Until(() => Try.Shows("CPT results")), GUIScreen.Render());
			Match m = Regex.Match(GUIScreen.Render(), @"Session (\d+): Inner Calm Meditation.*\\n1: 00:00 \+ (\d+\.\d+);");
			Assert.True(m.Success && double.Parse(m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture) > 0, GUIScreen.Render());
			// The last media time recorded lies between 2 and the media's 4 s.
			Assert.InRange(Uploaded(m.Groups[1].Value).Max(r => int.Parse(r.Split(';')[0])), 2, 4);
		} finally {
			Try.Web.Purchased[0].seconds = 300;
		}
	}

	// Website down: the upload's error with Main menu and Retry; the retry (website back) uploads the session once.
	[Fact]
	public void FailedUploadOffersMainMenuAndRetry()
	{
		ToMindMedia();
		Assert.True(Try.Until(() => Try.Shows("Save session"), 5));
		// Stopped before saving so the upload fails; the finally block restarts the website even
		// when an assert fails.
		Try.Web.Stop();
		try {
			SavePartialPlay();
			Assert.True(Try.Until(() => Try.Shows("Retry")), GUIScreen.Render());
			Assert.True(Try.Shows("Connection refused") && Try.Shows("Main menu"), GUIScreen.Render());
		} finally {
			Try.Web.Start();
		}
		Try.Click("Retry");
		Try.Click("OK");
		Assert.True(Try.Until(() => Try.Shows("Back to menu")), GUIScreen.Render());
		Match m = Regex.Match(GUIScreen.Render(), @"Session (\d+): Inner Calm Meditation\\n\\nOver (\d+) seconds");
		Assert.True(m.Success, GUIScreen.Render());
		string[] rows = Uploaded(m.Groups[1].Value);
		// Each media time appears once, so the retry uploaded no row twice.
		Assert.Equal(rows.Length, rows.Select(r => r.Split(';')[0]).Distinct().Count());
		Assert.Equal(int.Parse(m.Groups[2].Value), rows.Length);
	}

	// A flag stops the media while any band is on the wrong side of its threshold (above for a "below" band, below for
	// an "above" one), lets it play when all are met; the next flag rules from its time on; switched off, nothing stops.
	[Fact]
	public void PlaybackFlagStopsWhileABandMissesItsThresholdAndPlaysWhenAllMeetThem()
	{
		Try.Start("PlayBwApp");
		var control = new GameObject("flags").AddComponent<PlayBackControlFlags>();
		// Per band, true means keep the band below its threshold and false means keep it above.
		// Band values below are fractions, so .7 is 70%.
		var first = new PlayBackFlag(new[] { true, false, true, true, true }, new[] { 60, 20, 100, 100, 100 });
		// This flag rules from time 10 on.
		var second = new PlayBackFlag(new[] { true, true, false, true, true }, new[] { 100, 100, 50, 100, 100 }) { time = 10 };
		control.SetFlags(new[] { first, second });
		int State(float time, params float[] bands)
		{
			control.SetTime(time);
			control.SetBrainwavesValues(bands, new float[10]);
			Engine.Frame();
			return control.PlayBackState;
		}
		Assert.Equal(PlayBackControlFlags.STATE_PLAY, State(1, .3f, .3f, .3f, .1f, .1f));
		Assert.Equal(PlayBackControlFlags.STATE_STOP, State(2, .7f, .3f, .3f, .1f, .1f));
		Assert.Equal("For continue Playing you need to:\nKeep Delta below 60%", control.Message);
		// Delta is 30%, under 60%, but theta is 10%, under its 20% minimum.
		Assert.Equal(PlayBackControlFlags.STATE_STOP, State(3, .3f, .1f, .3f, .1f, .1f));
		Assert.Equal("For continue Playing you need to:\nKeep Theta above 20%", control.Message);
		Assert.Equal(PlayBackControlFlags.STATE_PLAY, State(4, .3f, .3f, .3f, .1f, .1f));
		// At 10 the second flag rules: delta's 70% is under its 100, and alpha's 60% meets its 50.
		Assert.Equal(PlayBackControlFlags.STATE_PLAY, State(10, .7f, .1f, .6f, .1f, .1f));
		Assert.Equal(PlayBackControlFlags.STATE_STOP, State(11, .7f, .1f, .3f, .1f, .1f));
		Assert.Equal("For continue Playing you need to:\nKeep Alpha above 50%", control.Message);

		control.isEnabled = false;
		control.SetFlags(new[] { first });
		// Once disabled the state is no longer computed, so it stays at the stop from time 11.
		Assert.Equal(PlayBackControlFlags.STATE_STOP, State(1, .3f, .3f, .3f, .1f, .1f));   // no longer computed
	}
}
