/*
 * Login popover that checks the email and password fields. When both are valid, it shows the
 * loading popover, tags the pending query on mLoginMenuManager and sends a login request. The
 * value checked and sent is mPassword, not the input's own value; OnInputPasswordChange keeps
 * mPassword in step with the password input through Util.ChangePassword.
 */
using UnityEngine;
using System.Collections;

public class ConnectionPopoverManager : Manager
{
	// Script
	public LoginMenuManager mLoginMenuManager;
	
	// Labels
	public UILabel mLblTItle;
	public UILabel mLblEmail;
	public UILabel mLblPassword;
	public UILabel mLblForgotPassword;
	public UILabel mLblLogin;
	
	// Sprites
	public UISprite mSpriteEmail;
	public UISprite mSpritePassword;
	
	// Inputs
	public UIInput mInputEmail;
	public UIInput mInputPassword;
	
	// Private Utility
	private string mPassword = string.Empty;
	
	public void OnBtnCloseClick()
	{
		UIManager.Instance.CloseCurrentPopover();
	}
	
	public void OnBtnForgotPasswordClick()
	{
		UIManager.Instance.ShowPopover(EPopoverScreenType.FORGOT_PASSWORD, true);
	}
	
	public void OnBtnLoginClick()
	{		
		StartCoroutine(Login());
	}
	
	public void OnInputPasswordChange()
	{
		Util.ChangePassword(ref mInputPassword, ref mPassword);
	}
	
	public override void UpdateStrings()
	{
		mLblTItle.text = LocalizationManager.GetString(EString.str_connection_title);
		mLblEmail.text = LocalizationManager.GetString(EString.str_email);
		mLblPassword.text = LocalizationManager.GetString(EString.str_connection_password);
		mLblForgotPassword.text = LocalizationManager.GetString(EString.str_connection_forgot_password);
		mLblLogin.text = LocalizationManager.GetString(EString.str_connection_connect);
	}
	
	private IEnumerator Login()
	{
		// The checks run 0.1 s after the click, not in the click handler itself.
		yield return new WaitForSeconds(0.1f);
		
		// Both fields are reset to the normal sprite first, so a field marked as required earlier
		// is cleared once it is filled.
		mSpriteEmail.spriteName = "textfield_connection";
		mSpritePassword.spriteName = "textfield_connection";
		
		if (string.IsNullOrEmpty(mInputEmail.value) || string.IsNullOrEmpty(mPassword))
		{
			if (string.IsNullOrEmpty(mInputEmail.value)) 
			{
				mSpriteEmail.spriteName = "textfield_connection_required";
			}
			if (string.IsNullOrEmpty(mPassword))
			{
				mSpritePassword.spriteName = "textfield_connection_required";
			}
		
			UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_login_error_title), LocalizationManager.GetString(EString.str_field_required), LocalizationManager.GetString(EString.str_ok), null);
		}
		else if (!EmailValidator.IsEmail(mInputEmail.value))
		{
			UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_login_error_title), LocalizationManager.GetString(EString.str_invalid_email), LocalizationManager.GetString(EString.str_ok), null);
		}
		else 
		{
			UIManager.Instance.ShowPopover(EPopoverScreenType.LOADING, true);
			mLoginMenuManager.SetNetworkQuery(LoginMenuManager.NetworkQuery.LOGIN);
			NetworkManager.Instance.Login(new NetworkManager.LoginInfo(mInputEmail.value, mPassword));
		}
	}
}
