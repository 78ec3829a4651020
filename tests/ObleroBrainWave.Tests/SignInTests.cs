using UnityEngine;
using Xunit;

public class SignInTests
{
	// From the first scene through the intro wizard to the login window of MainScene.
	static void ToLogin()
	{
		Try.Start();
		Try.Click("Next");
		Try.Click("I have a headset");
		Try.Click("Skip");
		Assert.True(Try.Until(() => Try.Shows("Sign in")));
	}

	static void SignIn(string user, string password)
	{
		GUIScreen.Click(GUIScreen.Controls.FindIndex(c => c.Kind == "TextField"));
		Try.Type(user);
		GUIScreen.Click(GUIScreen.Controls.FindIndex(c => c.Kind == "PasswordField"));
		Try.Type(password);
		Try.Key("return");
	}

	[Fact]
	public void LimitedAccountSignsInAndGetsTheUpgradeWindow()
	{
		ToLogin();
		SignIn("demo", "demo1234");
		Assert.True(Try.Until(() => Try.Shows("Upgrade")), GUIScreen.Render());
		Assert.Equal(ApplicationManager.BuildSelection.BUILD_SAMPLE, ApplicationManager.thisBuildSelection);
	}
}
