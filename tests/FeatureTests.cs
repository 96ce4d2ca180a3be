/*
 * Exercises each feature end to end through the same text commands the console takes, sent through
 * TestApp's Start, Run and Login calls. Assertions read the printed views, the console output
 * captured by TestApp.Output, the in-memory users of TestApp.Server, the mails caught by its SMTP
 * server and UserManager's state. Tests that create accounts take fresh addresses from
 * TestApp.NewEmail, because the server answers 409 to a second user with an email it already has.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using netDumbster.smtp;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each thing the app does, run through its console as a user runs it.
/// </summary>
public class FeatureTests
{
	[Fact]
	public void BootsIntoLoginInTheDeviceLanguage()
	{
		// Each start gets a new data folder and a locale. A French locale must give French labels,
		// while the language button offers English.
		string output = TestApp.StartProcess(Directory.CreateTempSubdirectory().FullName, "fr_FR.UTF-8");

		Assert.Contains("== LOGIN (LoginMenuManager)", output);
		Assert.Contains("mLblLogin: Se connecter", output);
		Assert.Contains("mLblLanguage: English", output);
	}

	[Fact]
	public void ChosenLanguageIsSavedAndBackAtTheNextStart()
	{
		string data = Directory.CreateTempSubdirectory().FullName;

		// The same data folder is passed to both starts under an English locale, so the French
		// chosen in the first start can only reach the second through that folder.
		Assert.Contains("mLblLogin: Se connecter", TestApp.StartProcess(data, "en_US.UTF-8", "click Language"));
		Assert.Contains("mLblLogin: Se connecter", TestApp.StartProcess(data, "en_US.UTF-8"));
	}

	[Fact]
	public void LoginWithTheMaskedPasswordReachesMainWithTheFirstName()
	{
		string view = TestApp.Login("alice@example.com", "sunflower");

		Assert.Contains("== MAIN (MainMenuManager)", view);
		Assert.Contains("mLblName: Alice", view);
		Assert.True(UserManager.Instance.LoggedIn);
		// The dateActivated stored on the server must reach UserData unchanged.
		Assert.Equal((long)TestApp.Server.FindUser("alice@example.com")["dateActivated"], UserManager.Instance.UserData.DateActivated);
	}

	[Fact]
	public void ForgotPasswordMailsTheResetToken()
	{
		string view = TestApp.Start("click Login", "click ForgotPassword", "type Email bob@example.com", "click Validate");

		Assert.Contains("mLblMessage: Check your mailbox to choose a new password.", view);
		// The mail must go to that address and carry the token the app now holds, which ties the
		// mail to this request.
		Assert.Contains(TestApp.Server.Smtp.ReceivedEmail, mail => mail.ToAddresses[0].Address == "bob@example.com"
			&& mail.MessageParts[0].BodyData.Contains("Token: " + UserManager.Instance.UserData.ChangePasswordToken));
	}

	[Fact]
	public void SignupCreatesTheUserAndMailsItsActivationToken()
	{
		string email = TestApp.NewEmail();

		string view = TestApp.Start("click Signup", "type Email " + email, "click Validate");

		Assert.Contains("mLblMessage: Check your mailbox to activate your account.", view);
		// Signup leaves the user inactive on the server, as POST /rest/users/ creates it, and
		// exactly one mail goes to the new address.
		Assert.False((bool)TestApp.Server.FindUser(email)["activated"]);
		SmtpMessage mail = Assert.Single(TestApp.Server.Smtp.ReceivedEmail, each => each.ToAddresses[0].Address == email);
		Assert.Contains("Token: " + UserManager.Instance.UserData.UserActivationToken, mail.MessageParts[0].BodyData);
	}

	[Fact]
	public void MainMenuShowsThePanelsAndOpensTheNewsInTheCurrentLanguage()
	{
		string view = TestApp.Login("alice@example.com", "sunflower");
		Assert.Contains("mLblTitle: Story Cube", view);
		// News must open the page for the current language, and the same check after switching to
		// French expects the French page.
		Assert.Contains("OpenURL https://www.toystore.example/en/home.aspx", TestApp.Output(() => TestApp.Run("click News")));

		TestApp.Start("click Language");
		view = TestApp.Run("click Login", "type Email alice@example.com", "type Password sunflower", "click Login");

		Assert.Contains("mLblNews: Actualités", view);
		Assert.Contains("OpenURL https://www.toystore.example/fr/accueil.aspx", TestApp.Output(() => TestApp.Run("click News")));
	}

	[Fact]
	public void PosterInViewCyclesSentencesUntilLost()
	{
		TestApp.Login("alice@example.com", "sunflower");
		string view = TestApp.Run("click AR", "poster ROGER");
		Assert.Contains("mSpriteCharacter: sprite character_roger", view);
		Assert.Contains("position x 305.5", view);

		Transform character = TestApp.Screen<ARMenuManager>(EScreenType.AR).mARAnimationManager.transform;
		bool closed = false;
		bool reopened = false;
		// The loop steps 0.1 s at a time for at most 100 steps, 10 s in all, until the character
		// has gone below x 0 and come back to 305.5 or more, which is one slide out and back.
		for (int i = 0; i < 100 && !reopened; i++)
		{
			Engine.RunFrames(0.1f, false);
			closed |= character.localPosition.x < 0f;
			reopened = closed && character.localPosition.x >= 305.5f;
		}
		Assert.True(reopened);

		// After lost and one second of frames, the character must rest at x -307.5.
		view = TestApp.Run("lost", "wait 1");
		Assert.Contains("position x -307.5", view);
	}

	[Fact]
	public void PicturesListTheLoggedInUsersImages()
	{
		TestApp.Login("alice@example.com", "sunflower");
		string view = TestApp.Run("click Pictures");
		Assert.Contains("picture beach: image 64x48", view);
		Assert.Contains("picture park: image 32x32", view);
		// The first user's two pictures must show their image sizes; after the second login the
		// list must be empty and keep none of them.
		Assert.DoesNotContain("mLblNoPictures", view);

		TestApp.Login("bob@example.com", "bluesky");
		view = TestApp.Run("click Pictures");

		Assert.Contains("mLblNoPictures: You have no pictures yet.", view);
		Assert.DoesNotContain("picture beach", view);
	}

	[Fact]
	public void NoPosterScreenShowsTheLinksAndGoesBack()
	{
		TestApp.Login("alice@example.com", "sunflower");

		Assert.Contains("rosieURL: www.toystore.example/en/rosie.aspx", TestApp.Run("click NoPoster"));
		Assert.Contains("== MAIN", TestApp.Run("click Back"));
	}

	[Fact]
	public void SettingsOpenTheAccountAndLogOut()
	{
		TestApp.Login("alice@example.com", "sunflower");
		Assert.Contains("== Settings (SettingsManager)", TestApp.Run("click Settings"));
		// A second click on Settings must close the panel again.
		Assert.DoesNotContain("== Settings", TestApp.Run("click Settings"));
		string view = TestApp.Run("click Settings", "click Account");
		Assert.Contains("mInputFirstName: [Alice]", view);

		string logToken = UserManager.Instance.UserData.LogToken;
		view = TestApp.Run("click Back", "click Settings", "click Logout");

		Assert.Contains("== LOGIN", view);
		Assert.False(UserManager.Instance.LoggedIn);
		// The log token taken before logout must be spent: the server removes it on logout, so a
		// second logout with it gets 401.
		HttpRequestMessage logout = new HttpRequestMessage(HttpMethod.Post, TestApp.Server.App.Urls.First() + "/rest/logout/");
		logout.Headers.TryAddWithoutValidation("Authorization", logToken);
		Assert.Equal(401, (int)new HttpClient().Send(logout).StatusCode);
	}

	[Fact]
	public void AccountChangeUpdatesTheServer()
	{
		string email = TestApp.NewEmail();
		TestApp.CreateActivatedUser(email, "pass1");
		TestApp.Login(email, "pass1");

		string view = TestApp.Run("click Settings", "click Account", "toggle Female", "type City Lyon", "click Confirm");

		Assert.Contains("mLblMessage: Your account has been updated.", view);
		// The City field is stored in the profile as province, and the Female toggle as gender F.
		Assert.Equal("Lyon", (string)TestApp.Server.FindUser(email)["profile"]["province"]);
		Assert.Equal("F", (string)TestApp.Server.FindUser(email)["profile"]["gender"]);
		Assert.Contains("== MAIN", TestApp.Login(email, "pass1"));

		view = TestApp.Run("click Settings", "click Account", "type Email bob@example.com", "click Confirm");

		// That email belongs to another user, so the server answers 409; the app shows the failure
		// and keeps the old email locally.
		Assert.Contains("mLblTitle: Could not save the changes", view);
		Assert.Equal(email, UserManager.Instance.UserData.Email);
	}

	[Fact]
	public void DebugMenuLeadsToTheDebugScreensAndBack()
	{
		string view = TestApp.Start("click Debug");
		// The debug screen must list exactly these buttons, in this order.
		Assert.Contains("buttons: [Back] [Password] [Creation] [Activation] [Social]", view);

		Assert.Contains("== LOGIN", TestApp.Run("click Back"));
	}

	[Fact]
	public void DebugPasswordChangesThePasswordOnTheServer()
	{
		string email = TestApp.NewEmail();
		TestApp.CreateActivatedUser(email, "first");

		string view = TestApp.Run("click Back", "click Password", "type Email " + email, "type Password sé&cond", "click Confirm");

		Assert.Contains("mLblMessage: Your account has been updated.", view);
		// The change password token is spent, so the server refuses it now.
		TestApp.Run("click Ok");
		// The call is made directly, outside the console, so it is wait 2 that runs the frames in
		// which the refusal arrives.
		NetworkManager.Instance.ChangePassword(new NetworkManager.PasswordInfo("third"));
		Assert.Contains("mLblTitle: Could not save the changes", TestApp.Run("wait 2"));
		Assert.Contains("== MAIN", TestApp.Login(email, "sé&cond"));
	}

	[Fact]
	public void DebugCreationMakesTheAccount()
	{
		string email = TestApp.NewEmail();

		// Male then Female must leave only Female on, since the console's toggle command turns the
		// panel's other toggles off.
		string view = TestApp.Start("click Debug", "click Creation", "type FirstName Dana", "toggle Male", "toggle Female", "type Email " + email, "click CreateUser");

		Assert.Contains("mLblMessage: The account has been created.", view);
		Assert.Equal("Dana", (string)TestApp.Server.FindUser(email)["profile"]["firstName"]);
		Assert.Equal("F", (string)TestApp.Server.FindUser(email)["profile"]["gender"]);
	}

	[Fact]
	public void DebugActivationLetsTheNewAccountLogIn()
	{
		string email = TestApp.NewEmail();

		// A password with &, = and an accented letter checks that the form data reaches the server
		// unaltered, which the later login with the same text confirms.
		string view = TestApp.CreateActivatedUser(email, "open&sésame=1");

		Assert.Contains("mLblMessage: The account is now active.", view);
		Assert.True((bool)TestApp.Server.FindUser(email)["activated"]);
		// The activation token is spent, so the server refuses it now.
		TestApp.Run("click Ok");
		NetworkManager.Instance.ActivateUser(new NetworkManager.ActivateUserInfo("other"));
		Assert.Contains("mLblTitle: Activation failed", TestApp.Run("wait 2"));
		Assert.Contains("== MAIN", TestApp.Login(email, "open&sésame=1"));
	}

	[Fact]
	public void DebugSocialPostsOnEachNetwork()
	{
		TestApp.Start("click Debug", "click Social");

		// Each post must both print its message to the console and show its confirmation, and
		// click Ok first dismisses the previous confirmation.
		Assert.Contains("Facebook post", TestApp.Output(() => Assert.Contains("Your post is on Facebook.", TestApp.Run("click Facebook"))));
		Assert.Contains("Twitter post", TestApp.Output(() => Assert.Contains("Your tweet has been sent.", TestApp.Run("click Ok", "click Twitter"))));
		Assert.Contains("Instagram post: 10x10 image", TestApp.Output(() => Assert.Contains("Your picture is on Instagram.", TestApp.Run("click Ok", "click Instagram"))));
	}

	[Fact]
	public void DisplaySizeSetsTheSlideAndTheARContentTakesTheDevice()
	{
		TestApp.Start();
		Assert.Equal(1080f, DisplaySize.Instance.Width);
		// Right after Load, before any frames run, the DEBUG screen must sit at an x equal to the
		// display width of 1080.
		UIManager.Instance.Load(EScreenType.DEBUG, ETransitionType.HORIZONTAL);
		Assert.Equal(1080f, TestApp.Screen<DebugMenuManager>(EScreenType.DEBUG).transform.localPosition.x);
		TestApp.Run("click Back");

		// Low graphics memory and two cores are set before the content is made and activated, and
		// memory is raised only afterwards, so the low-resolution movie checked is the one chosen
		// while the low values held.
		SystemInfo.graphicsMemorySize = 256;
		SystemInfo.processorCount = 2;
		GameObject content = Scene.CreateARContent(null);
		content.SetActive(true);
		SystemInfo.graphicsMemorySize = 1024;
		Assert.Equal("Movies/poster_lowres.ogv", content.GetComponent<MMT.MobileMovieTexture>().Path);

		content.GetComponent<AnimateAlpha>().Alpha = 0.25f;
		// Setting Alpha must reach the renderer's material colour at once, without running any
		// frames.
		Assert.Equal(0.25f, content.GetComponent<Renderer>().material.color.a);
	}
}
