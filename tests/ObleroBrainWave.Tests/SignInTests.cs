/*
 * Checks the MainScene login window: a limited account's upgrade path, the messages for each bad
 * entry, an unreachable website, the recent user names cache, the website links and quitting.
 * ToLogin and SignIn are internal so other test classes reach the login the same way. Printed
 * captures the console, where the program's OpenURL calls show as text.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SignInTests
{
	// From the first scene through the intro wizard to the login window of MainScene (recent user names in the cache first).
	internal static void ToLogin(string recentNames = null, MindWave.Headset headset = null)
	{
		Try.Start(headset: headset);
		if (recentNames != null) {
			// Written after Try.Start, since Start switches HOME and so Cache names the new
			// folder; written before the wizard, so the login window finds the names.
			Directory.CreateDirectory(Try.Cache);
			File.WriteAllText(Try.Cache + "user", recentNames);
		}
		Try.Click("Next");
		Try.Click("I have a headset");
		Try.Click("Skip");
		Assert.True(Try.Until(() => Try.Shows("Sign in")));
	}

	static int Field(string kind) { return GUIScreen.Controls.FindIndex(c => c.Kind == kind); }

	internal static void SignIn(string user, string password)
	{
		// Field gives -1 while a field is absent, so this waits until both are on screen before
		// clicking them.
		Assert.True(Try.Until(() => Field("TextField") >= 0 && Field("PasswordField") >= 0), GUIScreen.Render());
		GUIScreen.Click(Field("TextField"));
		Try.Type(user);
		GUIScreen.Click(Field("PasswordField"));
		Try.Type(password);
		Try.Key("return");
	}

	// What the program prints (OpenURL) while the action runs.
	internal static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		var printed = new StringWriter();
		Console.SetOut(printed);
		// Console.Out is put back even when the action throws, or later output would keep going
		// into the writer.
		try { action(); } finally { Console.SetOut(console); }
		return printed.ToString();
	}

	[Fact]
	public void LimitedAccountSignsInAndGetsTheUpgradeWindow()
	{
		ToLogin();
		Assert.True(Try.Shows("User name"));   // the language file's text
		Assert.True(Try.Until(() => !Try.Shows("splashScreenTexture"), 12), "the splash stays:\n" + GUIScreen.Render());
		SignIn("demo", "demo1234");
		Assert.True(Try.Until(() => Try.Shows("Upgrade")), GUIScreen.Render());
		// A limited account runs as the sample build, with no ApplicationMenu added, and its name
		// is cached.
		Assert.Equal(ApplicationManager.BuildSelection.BUILD_SAMPLE, ApplicationManager.thisBuildSelection);
		Assert.Null(GameObject.Find("ApplicationManager").GetComponent<ApplicationMenu>());
		Assert.Equal("demo", File.ReadAllText(Try.Cache + "user"));
		// Upgrading happens on the website; the program asks for the login again.
		string printed = Printed(() => Try.Click("Upgrade account"));
		Assert.Contains("OpenURL: https://", printed);
		Assert.Contains("redirect=dashboard/payments-new.php", printed);
		Assert.True(Try.Until(() => Try.Shows("Sign in")));
	}

	[Fact]
	public void WrongPasswordUnknownUserAndShortEntriesEachShowTheirMessage()
	{
		ToLogin();
		SignIn("nobody", "demo1234");
		Assert.True(Try.Until(() => Try.Shows("Unknown user name")), GUIScreen.Render());
		// Each "\b" erases one character of what the field holds: six clear "nobody", eight clear
		// "demo1234".
		SignIn("\b\b\b\b\b\bdemo", "\b\b\b\b\b\b\b\bwrong-one");
		Assert.True(Try.Until(() => Try.Shows("Wrong password")), GUIScreen.Render());
		// One "\b" leaves "dem" and nine clear "wrong-one" (nine characters) before "ab", so both
		// entries are too short.
		SignIn("\b", "\b\b\b\b\b\b\b\b\bab");
		Assert.True(Try.Until(() => Try.Shows("at least 4 characters")), GUIScreen.Render());
		// None of the failed sign-ins sets a user or writes the cache.
		Assert.Equal("", ApplicationManagerUser());
		Assert.False(File.Exists(Try.Cache + "user"));
	}

	static string ApplicationManagerUser() { return GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().userID; }

	[Fact]
	public void UnreachableWebsiteAsksToTryAgain()
	{
		_ = Try.Web;
		string clone = Application.dataPath + "/ExtRsrc/clone";
		File.WriteAllText(clone, "127.0.0.1:1");
		try {
			ToLogin();
			SignIn("demo", "demo1234");
			Assert.True(Try.Until(() => Try.Shows("Could not reach the server")), GUIScreen.Render());
		} finally { File.WriteAllText(clone, "127.0.0.1:" + Try.Web.Port); }
	}

	[Fact]
	public void RecentNamesAreOfferedAndANewOneIsKeptInOrder()
	{
		ToLogin("alice;zed");
		GUIScreen.Click(Field("TextField"));
		Assert.True(Try.Shows("alice") && Try.Shows("zed"), GUIScreen.Render());
		Try.Click("alice");
		Assert.Equal("alice", GUIScreen.Controls[Field("TextField")].Value);
		// Five "\b" erase "alice" so "demo" is typed into an empty field.
		SignIn("\b\b\b\b\bdemo", "demo1234");
		Assert.True(Try.Until(() => Try.Shows("Upgrade")), GUIScreen.Render());
		Assert.Equal("alice;demo;zed", File.ReadAllText(Try.Cache + "user"));
	}

	[Fact]
	public void ForgotPasswordAndNewAccountLinksOpenTheWebsite()
	{
		ToLogin();
		// the website's address is read from the clone file
		Assert.True(Try.Until(() => GameObject.Find("MainObject").GetComponent<CollectAndSendData>().GetRegisterAccountURL() != ""));
		string printed = Printed(() => { Try.Click("Forgot your password?"); Try.Click("Create a new account"); });
		Assert.Contains("OpenURL: https://127.0.0.1:" + Try.Web.Port + "/forgot-password.php", printed);
		Assert.Contains("OpenURL: https://127.0.0.1:" + Try.Web.Port + "/register.php", printed);
	}

	[Fact]
	public void QuitShowsLogoFinalThenEndsTheProgram()
	{
		ToLogin();
		// The quit button is found by its tooltip; the program must first show LogoFinal and only
		// then end.
		GUIScreen.Click(GUIScreen.Controls.FindIndex(c => c.Tooltip == "Quit"));
		Assert.False(Engine.HasQuit);
		Assert.True(Try.Until(() => Application.loadedLevelName == "LogoFinal", 2));
		Assert.True(Try.Until(() => Engine.HasQuit, 5));
	}
}
