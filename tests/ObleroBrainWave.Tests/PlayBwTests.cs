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
		var headset = new MindWave.Headset { Amplitudes = (double[])calm.Clone() };
		Try.Start(headset: headset);
		Try.Click("Next");
		Try.Click("I have a headset");
		Try.Click("Skip");
		Assert.True(Try.Until(() => Try.Shows("Sign in") && GUIScreen.Controls.Any(c => c.Kind == "PasswordField")));
		Engine.Run(0.5f);   // the recent user names are read
		SignInTests.SignIn("premium", "premium1234");
		Assert.True(Try.Until(() => Try.Shows("Select MindMedia")), GUIScreen.Render());
		Try.Click("helpTooltip");   // the help menu stays open while the mouse is over it
		Try.Click("Settings");
		foreach (string s in settings) {
			Assert.True(Try.Until(() => Setting(s) >= 0), GUIScreen.Render());
			GUIScreen.Click(Setting(s) + 1);   // its Off/On button beside it
			Assert.Equal("On", GUIScreen.Controls[Setting(s) + 1].Text);
		}
		Try.Click("Select MindMedia");
		Try.Click("Inner Calm Meditation");
		Assert.True(Try.Until(() => Application.loadedLevelName == "PlayBwApp" && Try.Shows("00:01 /")), GUIScreen.Render());
		return headset;
	}

	static int Setting(string name) { return GUIScreen.Controls.FindIndex(c => c.Kind == "Label" && c.Text == name); }

	// A helix's height in % as its label shows it.
	static int Helix(string band)
	{
		GUIScreen.Control c = GUIScreen.Controls.FirstOrDefault(l => l.Text.EndsWith("%\n" + band));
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
		Assert.True(Try.Until(() => Helix("Alpha") > 20, 5), GUIScreen.Render());

		headset.Amplitudes = (double[])deltaHigh.Clone();
		Assert.True(Try.Until(() => Try.Shows("Keep Delta below 60%"), 8), GUIScreen.Render());
		string paused = Timer();
		Engine.Run(1.2f);
		Assert.Equal(paused, Timer());
		headset.Amplitudes = (double[])calm.Clone();
		Assert.True(Try.Until(() => !Try.Shows("Keep Delta") && Timer() != paused, 8), GUIScreen.Render());

		SavePartialPlay();
		Assert.True(Try.Until(() => Try.Shows("Back to menu")), GUIScreen.Render());
		Match m = Regex.Match(GUIScreen.Render(), @"Session (\d+): Inner Calm Meditation\\n\\nOver (\d+) seconds your average attention");
		Assert.True(m.Success, GUIScreen.Render());
		string[] rows = Uploaded(m.Groups[1].Value);
		Assert.Equal(int.Parse(m.Groups[2].Value), rows.Length);
		Assert.All(rows, r => Assert.StartsWith(r.Split(';')[0] + ";9;", r));   // media time; media id
		Assert.Contains("title=Inner Calm Meditation", File.ReadAllText(Path.Combine(Try.Web.DataDir, m.Groups[1].Value, "fields.txt")));
		Try.Click("Back to menu");
		Assert.True(Try.Until(() => Try.Shows("View records")));
	}
}
