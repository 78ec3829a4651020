using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The other dolphin modes MainD offers (the scene's inspector, here the player's --mode), from the start with a premium account.
public class ModesTests
{
	/// <summary>
	/// Index into the five bands in the order Delta, Theta, Alpha, Beta, Gamma.
	/// </summary>
	const int Alpha = 2;

	// Signs in, opens Dolphin MindMeld in this mode, then makes one band of the headset dominant.
	static MindWave.Headset Play(string mode, System.Func<int> band)
	{
		var headset = new MindWave.Headset();
		Try.Start(mode: mode, headset: headset);
		Try.Click("Next");
		Try.Click("I have a headset");
		Try.Click("Skip");
		Assert.True(Try.Until(() => Try.Shows("Sign in")));
		SignInTests.SignIn("premium", "premium1234");
		Try.Click("Dolphin MindMeld", 15);
		Assert.True(Try.Until(() => Application.loadedLevelName == "DolphinsApp"));
		Engine.Frame();
		// Every other band stays 0, so the chosen band is the only one with amplitude.
		headset.Amplitudes = new double[5];
		headset.Amplitudes[band()] = 60;
		return headset;
	}

	// The number in the HUD field under this label.
	static float Field(string label)
	{
		var l = GUIScreen.Controls.FirstOrDefault(c => c.Kind == "Label" && c.Text == label);
		// The field is the TextField whose centre is within 1 unit of the label's centre and lies
		// below it. A missing label or field gives NaN, which equals no number, so a check against
		// it fails.
		var f = l == null ? null : GUIScreen.Controls.FirstOrDefault(c => c.Kind == "TextField" && Mathf.Abs(c.Rect.center.x - l.Rect.center.x) < 1 && c.Rect.y > l.Rect.y);
		return f == null ? float.NaN : float.Parse(f.Value, CultureInfo.InvariantCulture);
	}

	// The buoys spawned from a model (clones under Buoys).
	static GameObject[] Spawned(string model)
	{
		// Only direct children of Buoys are enumerated. Instantiated copies carry the "(Clone)"
		// suffix.
		return GameObject.Find("Buoys").transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.name == model + "(Clone)").ToArray();
	}

	// The dominant band's dolphin swims to a buoy of that band, the buoy pops and one like it takes its place.
	static void DolphinPopsItsBuoy(string model)
	{
		var dolphin = GameObject.Find("dolphin@swim2").transform;
		Vector3 start = dolphin.position;
		// A destroyed buoy compares equal to null, which is how a pop shows in this snapshot.
		GameObject[] before = Spawned(model);
		Assert.NotEmpty(before);
		// (a frame step may take the dolphin onto the buoy and pop it between two looks)
		Assert.True(Try.Until(() => before.Any(b => b == null) || Spawned(model).Any(b => Vector3.Distance(b.transform.position, dolphin.position) < 1.5f), 30),
			"dolphin at " + dolphin.position + " (from " + start + ")");
		Assert.True(Try.Until(() => before.Any(b => b == null), 10));
		// The count is back to the snapshot's, so the popped buoy was replaced.
		Assert.True(Try.Until(() => Spawned(model).Length == before.Length, 5));	// one like it takes its place
	}

	// The band of the game colour the GUI buoy shows, or of the colour after it.
	static int GameColourBand(int after)
	{
		Color[] colours = { Color.yellow, Color.red, Color.green, Color.blue, Color.magenta };
		// Colours must match exactly; a material colour outside this list gives -1 and fails the
		// next assert.
		int band = System.Array.IndexOf(colours, GameObject.Find("GUIBuoy").GetComponent<Renderer>().material.color);
		Assert.True(band >= 0);
		// With after 1 the band wraps, e.g. magenta (4) gives yellow (0).
		return (band + after) % colours.Length;
	}

	[Fact]
	public void GameBringsTheDolphinToTheBuoyOfItsBandAndAHitOfTheGameColourScores()
	{
		Play("Game", () => GameColourBand(0));
		Assert.Equal(0f, Field("Total score"));
		DolphinPopsItsBuoy("BuoyModel");
		Assert.True(Try.Until(() => Field("Total score") > 0), GUIScreen.Render());
	}

	[Fact]
	public void GameHitOfAnotherColourCostsAPoint()
	{
		// A band other than the game colour, so the dolphin's hit is of another colour.
		Play("Game", () => GameColourBand(1));
		DolphinPopsItsBuoy("BuoyModel");
		Assert.True(Try.Until(() => Field("Total score") < 0), GUIScreen.Render());
		Assert.Equal(1f, Field("Points"));
	}

	// The buoy the dolphin heads for pops when the dolphin meets it, not when something else (a rock here) touches it.
	[Fact]
	public void GameTargetBuoyTouchedByAnotherObjectStays()
	{
		Play("Game", () => Alpha);
		Transform dolphin = GameObject.Find("dolphin@swim2").transform;
		// The farthest buoy is taken, so the dolphin is least likely to reach it during the two
		// frames below.
		Transform target = Spawned("BuoyModel").OrderBy(b => Vector3.Distance(b.transform.position, dolphin.position)).Last().transform;
		Assert.True(Try.Until(() => Try.Shows("Good signal") && target.GetComponent<targetscript>().gameMode == 2), GUIScreen.Render());
		// BroadcastMessage calls UpdateCurrentTarget on every component under Buoys, so every buoy
		// learns the target.
		GameObject.Find("Buoys").BroadcastMessage("UpdateCurrentTarget", target);
		SphereCollider rock = new GameObject("Rock").AddComponent<SphereCollider>();
		rock.radius = 3;	// round the buoy wherever it bobs this frame
		rock.transform.position = target.position;
		// Two frames give the physics a step to report the rock's contact before the check.
		Engine.Frame();
		Engine.Frame();
		Assert.True(target != null);
	}

	[Fact]
	public void SingleShowsTheBandMetersAndLeavesTheDolphinsStill()
	{
		Play("Single", () => Alpha);
		Vector3[] at = Enumerable.Range(1, 5).Select(i => GameObject.Find("dolphin@swim" + i).transform.position).ToArray();
		string[] bands = { "Delta", "Theta", "Alpha", "Beta", "Gamma" };
		System.Func<string, float> meter = b => {
			var l = GUIScreen.Controls.First(c => c.Kind == "Label" && c.Text == b);
			// The meter is the scrollbar on the same row as the band's label.
			string v = GUIScreen.Controls.First(c => c.Kind == "Scrollbar" && c.Rect.y == l.Rect.y).Value;
			// The number is taken from after the '+' up to the next space in the scrollbar's
			// value.
			return float.Parse(v.Split('+')[1].Split(' ')[0], CultureInfo.InvariantCulture);
		};
		Assert.True(Try.Until(() => bands.All(Try.Shows) && meter("Alpha") > 50 && bands.All(b => b == "Alpha" || meter(b) < meter("Alpha")), 10), GUIScreen.Render());
		Engine.Run(2);
		Assert.Equal(at, Enumerable.Range(1, 5).Select(i => GameObject.Find("dolphin@swim" + i).transform.position));
	}

	[Fact]
	public void Game2ScoresABandHeldAtHalfForThreeSecondsAndBringsTheDolphinToItsShape()
	{
		Play("Game2", () => Alpha);
		Assert.True(Try.Until(() => Field("Alpha score") >= 1, 10), GUIScreen.Render());
		// Only alpha has amplitude, so delta never scores and the total is alpha's score alone.
		Assert.Equal(0f, Field("Delta score"));
		Assert.Equal(Field("Alpha score"), Field("Total score"));
		DolphinPopsItsBuoy("BuoyModel3");
	}

	// The alpha score the mode's manager keeps (Game3 shows only the total, which buoy hits change too).
	static float AlphaScore(string mode)
	{
		Component manager = GameObject.Find("Dolphins").GetComponent(mode == "Game2" ? typeof(ManageDolphins2) : typeof(ManageDolphins3));
		// Reads the private frequenciesScores by reflection; if that field is renamed, GetField
		// returns null and this line throws.
		return ((float[])manager.GetType().GetField("frequenciesScores", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager))[Alpha];
	}

	[Theory]
	[InlineData("Game2")]
	[InlineData("Game3")]
	public void AfterTheHeadsetDropsABandScoresOnlyWhenHeldThreeSecondsAgain(string mode)
	{
		Play(mode, () => Alpha);
		Assert.True(Try.Until(() => AlphaScore(mode) >= 1, 10), GUIScreen.Render());
		// Waiting for a second score puts the headset stop just after a score.
		float scored = AlphaScore(mode);
		Assert.True(Try.Until(() => AlphaScore(mode) > scored, 5));
		Try.StopHeadset();	// as a score starts the next three seconds
		Assert.True(Try.Until(() => Try.Shows("Headset disconnected"), 6), GUIScreen.Render());
		Engine.Run(2);
		scored = AlphaScore(mode);
		var again = new MindWave.Headset { Amplitudes = new double[5] };
		again.Amplitudes[Alpha] = 60;
		Try.WearHeadsetAgain(again);
		Try.Click("Headset disconnected");
		// The next score must come over 2.5 s after the headset returns. A hold counted from
		// before the drop would score sooner.
		float back = Time.time;
		Assert.True(Try.Until(() => AlphaScore(mode) > scored, 10), GUIScreen.Render());
		Assert.True(Time.time - back > 2.5f, "scored " + (Time.time - back) + " s after the headset came back");
	}

	[Fact]
	public void Game3ShowsTheHeldBandsScore()
	{
		Play("Game3", () => Alpha);
		Assert.True(Try.Until(() => Field("Total score") >= 1, 10), GUIScreen.Render());
		DolphinPopsItsBuoy("BuoyModel3");
	}
}
