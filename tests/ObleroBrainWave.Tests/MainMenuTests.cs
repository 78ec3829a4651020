/*
 * Each test signs a premium user into the main menu through ToMenu, which marks the account
 * premium on the test web server, walks to the login window, signs in and waits until Dolphin
 * MindMeld is drawn. Button then picks a drawn control by exact button text, so the tests can
 * check whether an entry is enabled or click it by index. The records test first empties the
 * server's data directory, then posts a session upload over HTTP and signs in again so the new
 * menu sees it.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	// A premium user (made so by this test's own call on the website stand-in) signs in and gets the main menu.
	static void ToMenu()
	{
		Try.Web.SetPremium("premium");
		SignInTests.ToLogin();
		SignInTests.SignIn("premium", "premium1234");
		// The screen's render is the failure message, so a timed-out wait shows what was drawn
		// instead.
		Assert.True(Try.Until(() => Try.Shows("Dolphin MindMeld")), GUIScreen.Render());
	}

	/// <summary>
	/// First throws when no button has this exact text, so a missing entry fails here; labels with
	/// the same text are skipped by the Kind check.
	/// </summary>
	static GUIScreen.Control Button(string text) { return GUIScreen.Controls.First(c => c.Kind == "Button" && c.Text == text); }

	[Fact]
	public void PremiumUserReachesTheMenuAndStartsASessionWithoutMindMedia()
	{
		ToMenu();
		Assert.Equal(ApplicationManager.BuildSelection.BUILD_FULL, ApplicationManager.thisBuildSelection);
		foreach (string entry in new[] { "Select MindMedia", "Session without MindMedia", "Dolphin MindMeld", "Dolphin Game", "Exit" })
			Assert.True(Button(entry).Enabled, entry);
		Try.Click("Session without MindMedia");
		Assert.True(Try.Until(() => Application.loadedLevelName == "RecordManually", 3));
	}

	[Fact]
	public void MindMediaListsComeFromTheWebsitePurchasedOnesPlayAndBuyingOpensTheStore()
	{
		ToMenu();
		Try.Click("Select MindMedia");
		Assert.True(Try.Shows("Inner Calm Meditation") && Try.Shows("Attention HemiSync") && Try.Shows("Joy and Attention"), GUIScreen.Render());
		Try.Click("Available");
		Assert.True(Try.Shows("Deep Focus") && Try.Shows("9.99$") && Try.Shows("Restful Sleep"), GUIScreen.Render());
		string printed = SignInTests.Printed(() => Try.Click("Deep Focus"));
		Assert.Contains("redirect=store/product.php?id=21", printed);
		Engine.Run(1f);   // the account is read again (as Refresh does), the lists stay open
		Try.Click("Refresh the list");
		Engine.Run(1f);
		Try.Click("Purchased");
		Try.Click("Attention HemiSync");
		Assert.True(Try.Until(() => Try.Shows("Yes")));
		// Clicking by this button's index targets the No button itself, not some other control
		// that shows the same word.
		GUIScreen.Click(GUIScreen.Controls.IndexOf(Button("No")));   // not the short demo first
		Assert.True(Try.Until(() => Application.loadedLevelName == "PlayBwApp", 3));
	}

	[Fact]
	public void RecordsOpenOnTheWebsiteOnceThereAreSome()
	{
		// Removing every stored session directory starts the user with no records, so the entry
		// reads No records yet and is disabled.
		foreach (string d in Directory.GetDirectories(Try.Web.DataDir)) Directory.Delete(d, true);
		ToMenu();
		Assert.False(Button("No records yet").Enabled);
		// One session stored for the user (id 2), as the program uploads it; the next sign-in counts it.
		var form = new MultipartFormDataContent { { new StringContent("2"), "user_id" }, { new StringContent(WebServer.Server.Md5("2<USER_KEY_SALT>")), "key" },
			{ new ByteArrayContent(new byte[] { 49 }), "file", "data.csv" } };
		var post = new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1:" + Try.Web.Port + "/app.php?action=store-session") { Content = form };
		using (var http = new HttpClient()) Assert.True(http.Send(post).IsSuccessStatusCode);
		// The full sign-in runs again, so the menu is built anew after the upload.
		ToMenu();
		string printed = SignInTests.Printed(() => Try.Click("View records"));
		Assert.Contains("redirect=https://127.0.0.1:" + Try.Web.Port + "/dashboard/bw-data.php", printed);
	}

	[Fact]
	public void ExitLeavesThroughLogoFinal()
	{
		ToMenu();
		Try.Click("Exit");
		Assert.True(Try.Until(() => Application.loadedLevelName == "LogoFinal", 2));
	}
}
