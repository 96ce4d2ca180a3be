/*
 * Drives the app through TestApp scripts of clicks and typing, then checks the rendered view text,
 * the server's user records or manager state. Tests that switch shared static state, such as
 * posting failures, the debug setting or the current language, set it back at the end so later
 * tests run with the defaults.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths the features rest on.
/// </summary>
public class RuleTests
{
	/// <summary>
	/// Rows cover empty fields, an address without an at sign, an unknown account and a wrong
	/// password for a known one.
	/// </summary>
	[Theory]
	[InlineData("", "", "Please fill in the required fields.")]
	[InlineData("alice", "sunflower", "This email is not valid.")]
	[InlineData("nobody@example.com", "sunflower", "No account uses this email.")]
	[InlineData("alice@example.com", "tulip", "Wrong password.")]
	public void LoginErrorsShowTheirPopupAndStayOnLogin(string aEmail, string aPassword, string aMessage)
	{
		string view = TestApp.Login(aEmail, aPassword);

		Assert.Contains("mLblMessage: " + aMessage, view);
		// No "== MAIN" header means the failed login never reached the main screen.
		Assert.DoesNotContain("== MAIN", view);
	}

	[Fact]
	public void EmptyLoginFieldsAreMarkedRequired()
	{
		string view = TestApp.Login("", "");

		Assert.Contains("mSpriteEmail: sprite textfield_connection_required", view);
		Assert.Contains("mSpritePassword: sprite textfield_connection_required", view);
	}

	[Fact]
	public void DeletingAMaskedCharacterRemovesItFromThePassword()
	{
		// "sunflowerx" is ten characters and the masked field is then set to nine stars, so the
		// last real character is dropped, leaving "sunflower", which logs in.
		TestApp.Start("click Login", "type Email alice@example.com", "type Password sunflowerx");
		ConnectionPopoverManager connection = (ConnectionPopoverManager)UIManager.Instance.mPopovers[(int)EPopoverScreenType.CONNECTION];

		connection.mInputPassword.value = "*********";

		Assert.Contains("== MAIN", TestApp.Run("click Login"));
	}

	[Fact]
	public void ForgotPasswordForAnUnknownEmailShowsTheError()
	{
		string view = TestApp.Start("click Login", "click ForgotPassword", "type Email nobody@example.com", "click Validate");

		Assert.Contains("mLblMessage: No account uses this email.", view);
	}

	[Fact]
	public void WithoutNetworkTheChainReportsIt()
	{
		TestApp.Start();
		// Reachability is cut only after Start, so the starting sequence itself runs online.
		Application.internetReachability = NetworkReachability.NotReachable;

		string view = TestApp.Run("click Login", "click ForgotPassword", "type Email bob@example.com", "click Validate");

		Assert.Contains("mLblMessage: No internet connection.", view);
	}

	[Fact]
	public void SignupWithATakenEmailSaysTheUserExists()
	{
		string view = TestApp.Start("click Signup", "type Email alice@example.com", "click Validate");

		Assert.Contains("mLblMessage: An account already uses this email.", view);
	}

	[Fact]
	public void SignupWithoutAnEmailMarksTheFieldRequired()
	{
		// "type Email" with no text leaves the field empty.
		string view = TestApp.Start("click Signup", "type Email", "click Validate");

		Assert.Contains("mSpriteEmail: sprite textfield_connection_required", view);
		Assert.Contains("mLblMessage: Please fill in the required fields.", view);
	}

	[Fact]
	public void AccountShowsAndKeepsEachUsersOwnGender()
	{
		// Bob's account screen is opened and left first, then Alice confirms and must still get
		// her own "F", and Bob afterwards his own "M" with only the male toggle set.
		TestApp.Login("bob@example.com", "bluesky");
		TestApp.Run("click Settings", "click Account", "click Back");
		TestApp.Login("alice@example.com", "sunflower");
		TestApp.Run("click Settings", "click Account", "click Confirm");
		Assert.Equal("F", (string)TestApp.Server.FindUser("alice@example.com")["profile"]["gender"]);
		TestApp.Login("alice@example.com", "sunflower");
		Assert.Contains("mToggleFemale: (x)", TestApp.Run("click Settings", "click Account"));

		TestApp.Login("bob@example.com", "bluesky");
		string view = TestApp.Run("click Settings", "click Account", "click Confirm");

		Assert.Equal("M", (string)TestApp.Server.FindUser("bob@example.com")["profile"]["gender"]);
		Assert.Contains("mToggleMale: (x)", view);
		Assert.Contains("mToggleFemale: ( )", view);
	}

	[Fact]
	public void DebugCreationWithATakenEmailFails()
	{
		string view = TestApp.Start("click Debug", "click Creation", "type Email bob@example.com", "click CreateUser");

		Assert.Contains("mLblTitle: Account creation failed", view);
	}

	[Fact]
	public void FailedSocialPostsShowTheirPopupButACancelShowsNone()
	{
		TestApp.Start("click Debug", "click Social");
		// The finally block resets both failure switches even when an assertion throws.
		try
		{
			SPShareUtility.PostsFail = true;
			Assert.Contains("mLblMessage: Could not post on Facebook.", TestApp.Run("click Facebook"));
			SPInstagram.FailCode = (int)InstaErrorCode.NO_APPLICATION_INSTALLED;
			// "click Ok" dismisses the previous popup before the next post is tried.
			Assert.Contains("mLblMessage: Instagram is not installed on this device.", TestApp.Run("click Ok", "click Instagram"));
			SPInstagram.FailCode = (int)InstaErrorCode.USER_CANCELLED;
			// A cancel by the user is not reported, so no popup header appears.
			Assert.DoesNotContain("== Popup", TestApp.Run("click Ok", "click Instagram"));
		}
		finally
		{
			SPShareUtility.PostsFail = false;
			SPInstagram.FailCode = null;
		}
	}

	[Fact]
	public void DebugButtonIsHiddenWithoutTheSetting()
	{
		TestApp.Start();
		DebugManager.Instance.mShowDebug = false;
		try
		{
			// Start again with the setting off, so the script reports the missing button instead
			// of clicking it.
			Assert.Contains("no button Debug", TestApp.Start("click Debug"));
		}
		finally
		{
			DebugManager.Instance.mShowDebug = true;
		}
	}

	[Fact]
	public void AllCharactersPosterShowsEachOfTheFour()
	{
		TestApp.Login("alice@example.com", "sunflower");
		TestApp.Run("click AR");
		ARAnimationManager animation = TestApp.Screen<ARMenuManager>(EScreenType.AR).mARAnimationManager;
		HashSet<string> shown = new HashSet<string>();

		// Open with ALL may show a different character each time, so 200 tries are expected to
		// reveal all four sprite names.
		for (int i = 0; i < 200; i++)
		{
			animation.Open(ECharacterType.ALL);
			shown.Add(animation.mSpriteCharacter.spriteName);
		}
		animation.Close();

		Assert.Equal(4, shown.Count);
	}

	[Fact]
	public void PopoversStackAndThePopupButtonCallsItsCallback()
	{
		TestApp.Start("click Login", "click ForgotPassword");
		// Popovers are listed from bottom to top: the forgot-password popover sits on the
		// connection one.
		Assert.Equal(new[] { EPopoverScreenType.CONNECTION, EPopoverScreenType.FORGOT_PASSWORD }, UIManager.Instance.OpenPopovers);
		// Close removes only the top popover, which uncovers the connection screen.
		Assert.Contains("== Connection", TestApp.Run("click Close"));

		bool called = false;
		UIManager.Instance.ShowPopup("Title", "Message", "OK", () => called = true);
		// Ok both closes the popup and runs the callback passed to ShowPopup.
		Assert.DoesNotContain("== Popup", TestApp.Run("click Ok"));
		Assert.True(called);
	}

	[Fact]
	public void ALanguageWithoutTextFallsBackToEnglish()
	{
		LocalizationManager.CurrentLanguage = ELanguage.German;

		// German has no text for str_back, so the English "Back" is returned, while the short
		// language code still reads "de".
		Assert.Equal("Back", LocalizationManager.GetString(EString.str_back));
		Assert.Equal("de", LocalizationManager.CurrentLanguageAsShortString);
		LocalizationManager.CurrentLanguage = ELanguage.English;
	}

	[Fact]
	public void AnUnreadableSaveFileFallsBackToTheDeviceLanguage()
	{
		// A fresh data directory whose save file holds text that cannot be parsed; started with a
		// French locale, the login label comes out in French.
		string data = Directory.CreateTempSubdirectory().FullName;
		File.WriteAllText(Path.Combine(data, "TaltatorAR.save"), "not a save file");

		Assert.Contains("mLblLogin: Se connecter", TestApp.StartProcess(data, "fr_FR.UTF-8"));
	}
}
