using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RecordManuallyTests
{
	// From the first scene, signed in as the (test-made) premium user, to the main menu's session without MindMedia.
	static void ToSession(MindWave.Headset headset)
	{
		Try.Start(headset: headset);
		Try.Click("Next");
		Try.Click("I have a headset");
		Try.Click("Skip");
		Assert.True(Try.Until(() => Try.Shows("Sign in")));
		Try.Type("premium");   // the user name field has the focus
		// The password field is reached by clicking it by its kind, since it has no text to find
		// it by.
		GUIScreen.Click(GUIScreen.Controls.FindIndex(c => c.Kind == "PasswordField"));
		Try.Type("premium1234");
		Try.Key("return");
		Try.Click("Session without MindMedia");
		Assert.True(Try.Until(() => Application.loadedLevelName == "RecordManually" && Try.Shows("Main menu")), GUIScreen.Render());
	}

	// Once the headset's signal is good, as a user waits for it.
	static void StartRecording()
	{
		Assert.True(Try.Until(() => Try.Shows("Brain connected")), GUIScreen.Render());
		Try.Click("Start recording");
	}

	/// <summary>
	/// Picks the first label of exactly five characters with a colon at index 2, such as "00:02",
	/// as the recording clock; a longer label that holds a colon is skipped.
	/// </summary>
	static string Timer() { return GUIScreen.Controls.First(c => c.Kind == "Label" && c.Text.Length == 5 && c.Text[2] == ':').Text; }

	[Fact]
	public void RecordedSessionPausesOnPoorSignalAndUploadsRowsThatFollowTheHeadset()
	{
		var headset = new MindWave.Headset { Amplitudes = new double[] { 10, 10, 60, 10, 10 } };
		ToSession(headset);
		StartRecording();
		Assert.True(Try.Until(() => Timer() == "00:02"), GUIScreen.Render());

		// A poor signal of 200 makes the program ask to fit the headset and hold its clock; 1.5
		// seconds of frames must leave the clock unchanged.
		headset.PoorSignal = 200;
		Assert.True(Try.Until(() => Try.Shows("fit the headset")));
		string paused = Timer();
		Engine.Run(1.5f);
		Assert.Equal(paused, Timer());
		headset.PoorSignal = 0;
		// The clock moving on proves recording resumed; the further 1.5 seconds then add rows
		// after the pause.
		Assert.True(Try.Until(() => !Try.Shows("fit the headset") && Timer() != paused));
		Engine.Run(1.5f);

		Try.Key("escape");
		Try.Click("Yes");
		Assert.True(Try.Until(() => Try.Shows("Save session as")), GUIScreen.Render());
		Try.Type("calm morning");
		Try.Click("OK");
		Assert.True(Try.Until(() => Try.Shows("Upload finished.")), GUIScreen.Render());

		// Session folders are named by number, so they are sorted as integers: as strings "10"
		// would sort before "9" and the wrong folder would be read.
		string dir = Directory.GetDirectories(Try.Web.DataDir).OrderBy(d => int.Parse(Path.GetFileName(d))).Last();
		string[] fields = File.ReadAllLines(dir + "/fields.txt");
		Assert.Contains("title=calm morning", fields);
		Assert.Contains("video_id=0", fields);
		// time; media id -2 (no MindMedia); 5 bands x (start;min;max); algorithms: a row a recorded second, alpha's max above the others'.
		int[][] rows = File.ReadAllLines(dir + "/data.csv").Select(l => l.Split(';').Take(17).Select(v => v == "" || v == "-2" ? 0 : int.Parse(v)).ToArray()).ToArray();
		// At least three rows, given the two seconds before the pause and the time recorded after
		// it.
		Assert.True(rows.Length >= 3);
		for (int i = 0; i < rows.Length; i++) {
			// Row times must rise strictly, so no second is written twice.
			if (i > 0) Assert.True(rows[i][0] > rows[i - 1][0]);
			Assert.All(new[] { 4, 7, 13, 16 }, c => Assert.True(rows[i][c] < rows[i][10], string.Join(";", rows[i])));
		}
		// Read again as text because the parse above turned -2 into 0.
		Assert.All(File.ReadAllLines(dir + "/data.csv"), l => Assert.Equal("-2", l.Split(';')[1]));

		Try.Click("Back to menu");
		Assert.True(Try.Until(() => Application.loadedLevelName == "MainScene" && Try.Shows("View records")), GUIScreen.Render());
	}

	[Fact]
	public void EscWithoutASessionGoesBackToTheMenuAndAnEmptyLogSendsNothing()
	{
		ToSession(new MindWave.Headset());
		Engine.Run(0.5f);   // ApplicationManager drops menu requests until its scene change has finished
		Try.Key("escape");
		Try.Click("Session without MindMedia");
		Assert.True(Try.Until(() => Application.loadedLevelName == "RecordManually"));

		// The folder count before recording; an empty log that is cancelled must leave it
		// unchanged.
		int stored = Directory.GetDirectories(Try.Web.DataDir).Length;
		StartRecording();
		Try.Click("Main menu");
		Try.Click("Yes");
		Assert.True(Try.Until(() => Try.Shows("No session was recorded.")), GUIScreen.Render());
		Try.Click("Cancel");
		Assert.False(Try.Shows("Uploading session"));
		Assert.Equal(stored, Directory.GetDirectories(Try.Web.DataDir).Length);
	}

	[Fact]
	public void ToneMenuPlaysAndStopsTonesAndGreysOutAMissingOne()
	{
		ToSession(new MindWave.Headset());
		AudioSource audio = GameObject.Find("PlayerScreen").GetComponent<AudioSource>();
		StartRecording();
		Try.Click("Select a tone");
		Try.Click("Inner Calm tone");
		Assert.True(Try.Until(() => audio.isPlaying));
		Assert.Equal("inner-calm-med-1", audio.clip.name);
		Try.Click("Inner Calm tone");   // the tone button now names the tone playing
		Try.Click("Stop tones");
		Assert.False(audio.isPlaying);

		string joy = Application.dataPath + "/ExtRsrc/joy-attn-1.ogg";
		// Moving the joy tone's file away must grey out only that entry; the finally block puts it
		// back so later tests still find it.
		File.Move(joy, joy + ".away");
		try {
			Try.Click("Select a tone");
			Assert.False(GUIScreen.Controls[Try.Find("Joy tone")].Enabled);
			Assert.True(GUIScreen.Controls[Try.Find("Attention tone")].Enabled);
		} finally {
			File.Move(joy + ".away", joy);
		}
	}
}
