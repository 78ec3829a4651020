using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// Jobs 9 and 10: the help menu and its settings, the language switch, the intro wizard, the auto-updater,
// the no-internet notice and the quality panel.
public class HelpTests
{
	static void SignIn(string user, string password, string shows)
	{
		SignInTests.SignIn(user, password);
		Assert.True(Try.Until(() => Try.Shows(shows)), GUIScreen.Render());
	}

	// The mouse rests on the control: a tooltip opens the help menu.
	static void Hover(string text)
	{
		Rect r = GUIScreen.Controls[Try.Find(text)].Rect;
		Input.SetMousePosition(new Vector3(r.center.x, Screen.height - r.center.y, 0f));
		Engine.Frame(); Engine.Frame();
	}

	// The settings menu's button on the line of this name.
	static void ClickSetting(string name)
	{
		GUIScreen.Click(Try.Find(name) + 1);
		Engine.Frame();
	}

	static void ClickExact(string text)
	{
		Assert.True(Try.Until(() => GUIScreen.Controls.Exists(c => c.Text == text)), GUIScreen.Render());
		GUIScreen.Click(GUIScreen.Controls.FindIndex(c => c.Text == text));
		Engine.Frame();
	}

	// A help tab, clicked at its right end: on the main menu, View records (enabled once a session is stored) lies under the rest.
	static void Tab(string name)
	{
		Assert.True(Try.Until(() => Try.Shows(name)), GUIScreen.Render());
		Rect tab = GUIScreen.Controls[Try.Find(name)].Rect;
		Input.SetMousePosition(new Vector3(tab.xMax - 10, Screen.height - tab.center.y, 0));
		Input.SetMouseButton(0, true); Engine.Frame();
		Input.SetMouseButton(0, false); Engine.Frame();
	}

	static string Read(string file) { return File.Exists(Try.Cache + file) ? File.ReadAllText(Try.Cache + file) : ""; }

	[Fact]
	public void SettingIsSavedAndAppliedAfterRestart()
	{
		SignInTests.ToLogin();
		SignIn("premium", "premium1234", "Select MindMedia");
		Hover("helpTooltip");
		Tab("Settings");
		Assert.True(Try.Shows("Show controls") && Try.Shows("Copyright"));
		ClickSetting("Show controls");
		Assert.Equal("Off", GUIScreen.Controls[Try.Find("Show controls") + 1].Text);
		Assert.Contains("<setting id=\"3\">\n    <state>0</state>", Read("settings").Replace("\r", ""));

		Try.Restart();
		Assert.True(Try.Until(() => Try.Shows("Sign in")), GUIScreen.Render());
		Assert.False(Try.Shows("Copyright"));   // the controls stay hidden
	}

	[Fact]
	public void InASessionHelpLinksAndTextDisplayWorkAndMoreChoicesAreKept()
	{
		SignInTests.ToLogin();
		SignIn("premium", "premium1234", "Session without MindMedia");
		Try.Click("Session without MindMedia");
		Assert.True(Try.Until(() => Application.loadedLevelName == "RecordManually" && Try.Shows("More choices")));
		Hover("helpTooltip");
		Try.Click("Turn text messages off");
		Assert.True(Try.Shows("Turn text messages on"));
		Assert.False(GameObject.Find("MainObject").GetComponent<GUIDisplay>().displayTextMessages);
		Tab("About");
		string printed = SignInTests.Printed(() => { Try.Click("personal dashboard"); Try.Click("Buy a MindWave"); });
		Assert.Contains("OpenURL: https://accounts.example/login-auto.php?user=2&", printed);
		Assert.Contains("redirect=https://127.0.0.1:" + Try.Web.Port + "/dashboard/bw-data.php", printed);
		Assert.Contains("OpenURL: " + ApplicationManager.BUY_LINK_MWM, printed);
		Try.Click("More choices");
		GUIScreen.Click(GUIScreen.Controls.FindIndex(c => c.Kind == "Toggle"));   // the first: Study Focus
		ClickExact("OK");
		Assert.True(Try.Shows("Study Focus"));
		Screen.SetResolution(1280, 720, false);   // the window resized: every object gets UpdateResolution
		try {
			Engine.Frame(); Engine.Frame();
			Assert.Contains("additionalAlgorithmsSelection=1000000", Read("userconfig"));
		} finally { Screen.SetResolution(1280, 800, false); }

		Try.Restart();
		Assert.True(Try.Until(() => Try.Shows("Sign in")));
		SignIn("premium", "premium1234", "Session without MindMedia");
		Try.Click("Session without MindMedia");
		Assert.True(Try.Until(() => Application.loadedLevelName == "RecordManually" && Try.Shows("Study Focus")), GUIScreen.Render());
	}

	[Fact]
	public void LanguageChosenInSettingsReloadsMainSceneAndSurvivesRestart()
	{
		// The user has a session on record (the menu is built again, not through a new sign-in).
		string record = Directory.CreateDirectory(Path.Combine(Try.Web.DataDir, "help-record")).FullName;
		File.WriteAllText(Path.Combine(record, "fields.txt"), "user_id=2\n");
		try {
			SignInTests.ToLogin();
			SignIn("premium", "premium1234", "Select MindMedia");
			Hover("helpTooltip");
			Tab("Settings");
			Try.Click("English US");   // the drop-down list opens
			GameObject main = GameObject.Find("MainObject");
			Try.Click("English UK");
			Assert.Equal("EN_UK", Translation.getCurrentLanguage());
			// MainScene again, still signed in
			Assert.True(Try.Until(() => GameObject.Find("MainObject") != main && Try.Shows("Select MindMedia")), GUIScreen.Render());
			Assert.Contains("<setting id=\"4\">\n    <state>0</state>", Read("settings").Replace("\r", ""));

			Try.Restart();
			Assert.True(Try.Until(() => Try.Shows("Log in")), GUIScreen.Render());
			Assert.Equal("EN_UK", Translation.getCurrentLanguage());
		} finally {
			Translation.loadLanguage("EN_US", out int font);
			Directory.Delete(record, true);
		}
	}

	[Fact]
	public void WizardStepsAndBreadcrumbLeadToLoginAndItsFlagIsKept()
	{
		Try.Start();
		Try.Click("Next");
		Assert.Contains("OpenURL: " + ApplicationManager.BUY_LINK_MWM, SignInTests.Printed(() => Try.Click("Buy a headset")));
		Try.Click("Welcome");   // the breadcrumb, back to the first step
		Assert.True(Try.Shows("Welcome to OBLERO BrainWave"));
		Try.Click("Next");
		Try.Click("I have a headset");
		Assert.True(Try.Until(() => GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().clone != ""));   // the website's address read
		Assert.Contains("register.php", SignInTests.Printed(() => ClickExact("Create a free account")));
		ClickExact("Start");
		Assert.True(Try.Until(() => Try.Shows("Sign in")));
		Assert.Contains("wizardHasBeenDisplayed=True", Read("userconfig"));

		// On a screen wide enough that the help menu's About tab is clear of the login window.
		Screen.SetResolution(2560, 1080, false);
		try {
			Try.Restart();
			Assert.True(Try.Until(() => Try.Shows("Sign in")));
			Assert.False(Try.Shows("Next"));
			Hover("helpTooltip");
			Tab("About");
			Try.Click("Start the intro wizard");
			Assert.True(Try.Until(() => Try.Shows("Welcome to OBLERO BrainWave")), GUIScreen.Render());
			Assert.Contains("wizardHasBeenDisplayed=False", Read("userconfig"));
		} finally { Screen.SetResolution(1280, 800, false); }
	}

	[Fact]
	public void VersionCheckAnswersOkInstallerOrReinstall()
	{
		try {
			SignInTests.ToLogin();   // the wizard shown: the next starts go to the login window
			Try.Restart();
			Assert.False(Try.Until(() => Try.Shows("A new version"), 1f));   // "ok": the start goes on
			Assert.True(GameObject.Find("AutoUpdater") == null);

			Try.Web.LatestVersion = 129;   // an installer
			Try.Restart();
			Try.Click("Skip");
			Assert.True(Try.Until(() => Try.Shows("Sign in")));   // the start goes on
			Try.Restart();
			ClickExact("Download");
			Assert.True(Try.Until(() => Try.Shows("Install")), GUIScreen.Render());
			string home = Environment.GetEnvironmentVariable("HOME");
			Assert.True(File.Exists(home + "/Library/Caches/ObleroTech/ObleroBrainWave/cache/wbw_installer_v129_mac.dmg"));
			Try.Restart();   // downloaded already: straight to Install
			Assert.True(Try.Until(() => Try.Shows("Install")), GUIScreen.Render());
			ClickExact("Install");   // LaunchDMG.sh opens the installer (macOS's open), then the program quits
			Assert.True(Try.Until(() => Engine.HasQuit), GUIScreen.Render());

			Try.Web.MinVersion = 129;   // too old: download the new version
			Try.Restart();
			Assert.True(Try.Until(() => Try.Shows("no longer supported")), GUIScreen.Render());
			Assert.Contains("OpenURL: https://127.0.0.1:" + Try.Web.Port + "/download.php", SignInTests.Printed(() => ClickExact("OK")));
			Assert.True(Try.Until(() => Engine.HasQuit));
		} finally {
			Try.Web.LatestVersion = 128;
			Try.Web.MinVersion = 100;
		}
	}

	[Fact]
	public void NoInternetNoticeShowsAfterTheSplashAndOkChecksAgain()
	{
		SignInTests.ToLogin();
		Assert.False(Try.Shows("No internet connection"));   // not over the splash
		Assert.True(Try.Until(() => Try.Shows("No internet connection"), 12f), GUIScreen.Render());
		Try.Click("Try again now");
		Assert.True(Try.Until(() => Try.Shows("No internet connection"), 2f));   // still offline

		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		var page = new HttpListener();
		page.Prefixes.Add("http://127.0.0.1:" + port + "/");
		page.Start();
		page.BeginGetContext(Answer, page);
		Environment.SetEnvironmentVariable("WWW_HOSTS", "www.google.com=127.0.0.1:" + port);   // the connection is back
		try {
			Try.Click("Try again now");
			Assert.False(Try.Until(() => Try.Shows("No internet connection"), 1f));
		} finally {
			Environment.SetEnvironmentVariable("WWW_HOSTS", null);
			page.Close();
		}
	}

	static void Answer(IAsyncResult ar)
	{
		var page = (HttpListener)ar.AsyncState;
		try {
			HttpListenerContext ctx = page.EndGetContext(ar);
			page.BeginGetContext(Answer, page);
			ctx.Response.StatusCode = 200;
			ctx.Response.Close();
		} catch (Exception) {}   // closed
	}

	[Fact]
	public void QualityPanelAppliesQualityResolutionAndFrameRate()
	{
		SignInTests.ToLogin();
		Input.PressKey(KeyCode.Q);
		Try.Type("settings");
		Input.ReleaseKey(KeyCode.Q);
		Engine.Frame();
		Assert.True(Try.Shows("Quality level"), GUIScreen.Render());
		void Set(string label, int field, string value)
		{
			GUIScreen.Click(Try.Find(label) + field);
			string old = GUIScreen.Controls[Try.Find(label) + field].Value;
			Input.AddInputString(new string('\b', old.Length) + value);
			Engine.Frame();
		}
		Set("Quality level", 1, "Fast");
		Set("App Target Framerate", 1, "30");
		Set("Resolution", 1, "1024");
		Set("Resolution", 3, "768");
		try {
			ClickExact("OK");
			Assert.Equal(1, QualitySettings.GetQualityLevel());
			Assert.Equal(30, Application.targetFrameRate);
			Assert.Equal(1024, Screen.width);
			Engine.Frame();
			Assert.Equal(0.875f * 1024, GUIScreen.Controls[Try.Find("helpTooltip")].Rect.x, 1);   // laid out anew
		} finally {
			Screen.SetResolution(1280, 800, false);
			QualitySettings.SetQualityLevel(5, true);
		}
	}

	[Fact]
	public void MenuForSettingsKeepsItsStatesInItsFile()
	{
		string file = Path.GetTempFileName();
		File.Delete(file);
		var style = new GUIStyle();
		var menu = new MenuForSettings(style, style, (id, state) => id != 2, file);
		menu.LoadSettings();
		Assert.Equal(-1, menu.GetElementState(1));   // no file yet
		menu.AddElement("A", 1, MenuForSettings.SettingType.TOGGLE_BUTTON, new[] { "Off", "On" }, 1, true);
		menu.AddElement("B", 2, MenuForSettings.SettingType.TOGGLE_BUTTON, new[] { "Off", "On" }, 0, true);
		menu.AddElement("C", 3, MenuForSettings.SettingType.DROPDOWN_LIST, new[] { "x", "y", "z" }, 2, true);
		menu.SaveSettings();

		var again = new MenuForSettings(style, style, null, file);
		again.LoadSettings();
		Assert.Equal(new[] { 1, 0, 2 }, new[] { again.GetElementState(1), again.GetElementState(2), again.GetElementState(3) });
		Assert.Equal(-1, again.GetElementState(4));
		File.Delete(file);
	}

	// A script whose OnGUI draws what a test gives it, under a main camera: a help menu's part alone on the screen.
	class Draws : MonoBehaviour { public Action gui; void OnGUI() { gui(); } }

	static void Draw(Action gui)
	{
		Engine.Reset();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		new GameObject("host").AddComponent<Draws>().gui = gui;
		Engine.Frame(); Engine.Frame();
	}

	// An open list is drawn in its row, where it takes the clicks, and once more over the rows below it, enabled
	// (a disabled row last); its choice is taken.
	[Fact]
	public void SettingsListOpenIsDrawnOverTheRowsBelowItAndItsChoiceTaken()
	{
		string file = Path.GetTempFileName();
		var style = new GUIStyle();
		var menu = new MenuForSettings(style, style, null, file);
		menu.SetRect(new Rect(0, 0, 400, 300));
		menu.AddElement("List", 1, MenuForSettings.SettingType.DROPDOWN_LIST, new[] { "x", "y" }, 0, true);
		menu.AddElement("A", 2, MenuForSettings.SettingType.TOGGLE_BUTTON, new[] { "Off", "On" }, 0, true);
		menu.AddElement("B", 3, MenuForSettings.SettingType.TOGGLE_BUTTON, new[] { "Off", "On" }, 0, false);
		Draw(menu.Display);
		ClickExact("x");
		var copies = GUIScreen.Controls.FindAll(c => c.Text == "y");
		Assert.Equal(2, copies.Count);
		Assert.True(copies[1] == GUIScreen.Controls[^1] && copies[1].Enabled, GUIScreen.Render());
		ClickExact("y");
		Assert.Equal(1, menu.GetElementState(1));
		File.Delete(file);
	}

	// Text display: empty text, a bare & or <, an anchor without href (plain text), all shown.
	[Fact]
	public void TextDisplayShowsEmptyTextBareCharactersAndAnchorsWithoutHref()
	{
		var html = new HTMLText(new GUISkin(), null);
		var rect = new Rect(0, 0, 400, 300);
		Draw(html.Display);
		Assert.True(html.LoadText(rect, ""));
		Assert.True(html.LoadText(rect, "Q & A: 1 < 2"));
		Engine.Frame();
		Assert.True(Try.Shows("Q & A: 1 < 2"), GUIScreen.Render());
		Assert.True(html.LoadText(rect, "<a name=\"top\">Top</a> and <a href=\"https://example.org\">a link</a>"));
		Engine.Frame();
		Assert.True(Try.Shows("Top and a link") && GUIScreen.Controls.Exists(c => c.Kind == "Button" && c.Text == "a link"), GUIScreen.Render());
		Assert.False(GUIScreen.Controls.Exists(c => c.Kind == "Button" && c.Text == "Top"));
	}

	// Tabs above (or right of) the content show and select; the selected tab stays shown as others before it, then
	// itself (the last), are removed.
	[Fact]
	public void TabsAboveOrRightShowAndSelectAndTheSelectedOneOutlivesRemovals()
	{
		var menu = new MenuWithTabs(MenuWithTabs.TabsPosition.UP, new GUISkin(), 10, null, null, null);
		menu.SetRectangles(new Rect(0, 0, 600, 400), new Rect(0, 50, 600, 350));
		foreach (string name in new[] { "A", "B", "C" }) menu.LoadTabContent(name, "Text of " + name, new GUIStyle(), new GUIStyle());
		Draw(menu.Display);
		Rect a = GUIScreen.Controls.Find(c => c.Text == "A").Rect, b = GUIScreen.Controls.Find(c => c.Text == "B").Rect;
		Assert.True(a.yMax <= 51 && b.x > a.xMax, GUIScreen.Render());
		ClickExact("C");
		Assert.True(Try.Shows("Text of C"));
		menu.RemoveTab("A");
		Engine.Frame();
		Assert.True(Try.Shows("Text of C"), GUIScreen.Render());
		menu.RemoveTab("C");
		Engine.Frame();
		Assert.True(Try.Shows("Text of B"), GUIScreen.Render());

		menu = new MenuWithTabs(MenuWithTabs.TabsPosition.RIGHT, new GUISkin(), 10, null, null, null);
		menu.SetRectangles(new Rect(0, 0, 600, 400), new Rect(0, 0, 450, 400));
		menu.LoadTabContent("A", "Text of A", new GUIStyle(), new GUIStyle());
		Draw(menu.Display);
		Assert.True(GUIScreen.Controls.Find(c => c.Text == "A").Rect.x >= 449, GUIScreen.Render());
	}

	// The settings' language list comes from the files present; English US is the default entry; every text the
	// English file has, the second language has too (a missing one would show its bare key).
	[Fact]
	public void SecondLanguageIsListedAndHasEveryText()
	{
		Translation.translation_resources_folder = Application.dataPath + "/ExtRsrc/";
		Assert.Equal(new[] { "English UK", "English US" }, Translation.getSupportedLanguages());
		Assert.Equal(1, Translation.getDefaultLanguageIndex());
		try {
			Assert.True(Translation.loadLanguage("English UK", out int font));
			Assert.Equal(Translation.FONT_EUROPEAN, font);
			foreach (string line in File.ReadAllLines(Application.dataPath + "/ExtRsrc/EN_US.wlf")) {
				int sep = line.IndexOf("*=#");
				if (sep > 0 && !line.StartsWith(";")) Assert.NotEqual(line.Substring(0, sep).Trim(), Translation.getTr(line.Substring(0, sep).Trim()));
			}
		} finally { Translation.loadLanguage("EN_US", out int font); }
	}
}
