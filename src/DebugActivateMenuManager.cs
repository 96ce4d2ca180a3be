/*
 * Debug screen that activates a user account from an email and password. Confirm shows the loading
 * popover and asks for a bearer token. Each successful callback then starts the next request in
 * order: user query, activation token, user activation. The handlers are subscribed to
 * NetworkManager events in OnEnable and removed in OnDisable. An error at any step ends the chain;
 * after half a second the loading popover is closed and the error text is shown.
 */
using UnityEngine;
using System.Collections;

public class DebugActivateMenuManager : Manager
{
	// Labels
	public UILabel mLblBack;
	public UILabel mLblTitle;
	public UILabel mLblEmail;
	public UILabel mLblPassword;
	public UILabel mLblConfirm;

	// Input
	public UIInput mInputEmail;
	public UIInput mInputPassword;
	
	// Private Utility
	private string mPassword = string.Empty;
	
	public override void OnEnable() 
	{
		base.OnEnable();
		
		NetworkManager.Instance.OnBearerToken += OnBearerToken;
		NetworkManager.Instance.OnQueryUser += OnQueryUser;
		NetworkManager.Instance.OnUserActivationToken += OnUserActivationToken;
		NetworkManager.Instance.OnActivateUser += OnActivateUser;
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		
		NetworkManager.Instance.OnBearerToken -= OnBearerToken;
		NetworkManager.Instance.OnQueryUser -= OnQueryUser;
		NetworkManager.Instance.OnUserActivationToken -= OnUserActivationToken;
		NetworkManager.Instance.OnActivateUser -= OnActivateUser;
	}
	
	public void OnBtnBackClick()
	{
		UIManager.Instance.Back(EScreenType.DEBUG);
	}
	
	public void OnBtnConfirmClick()
	{
		UIManager.Instance.ShowPopover(EPopoverScreenType.LOADING, true);
		NetworkManager.Instance.GetBearerToken();
	}
	
	public void OnInputPasswordChange()
	{
		Util.ChangePassword(ref mInputPassword, ref mPassword);
	}
	
	public override void UpdateStrings()
	{
		mLblBack.text = LocalizationManager.GetString(EString.str_back);
		mLblTitle.text = LocalizationManager.GetString(EString.str_debug_activate_menu_title);
		mLblEmail.text = LocalizationManager.GetString(EString.str_email);
		mLblPassword.text = LocalizationManager.GetString(EString.str_connection_password);
		mLblConfirm.text = LocalizationManager.GetString(EString.str_debug_activation);
	}
	
	private void OnBearerToken(int aStatus, string aError)
	{
		if (string.IsNullOrEmpty(aError))
		{
			// The typed email goes into the shared UserData only once a token has arrived, before
			// the user query that sends that token.
			UserManager.Instance.UserData.Email = mInputEmail.value;
			NetworkManager.Instance.QueryUser(UserManager.Instance.UserData.BearerToken);
		}
		else
		{
			StartCoroutine(ShowFailedToActivateUser(aStatus, aError));
		}
	}
	
	private void OnQueryUser(int aStatus, string aError)
	{
		if (string.IsNullOrEmpty(aError))
		{
			NetworkManager.Instance.GetUserActivationToken();
		}
		else
		{
			StartCoroutine(ShowFailedToActivateUser(aStatus, aError));
		}
	}
	
	private void OnUserActivationToken(int aStatus, string aError)
	{
		if (string.IsNullOrEmpty(aError))
		{
			NetworkManager.Instance.ActivateUser(new NetworkManager.ActivateUserInfo(mPassword));
		}
		else
		{
			StartCoroutine(ShowFailedToActivateUser(aStatus, aError));
		}
	}
	
	private void OnActivateUser(int aStatus, string aError)
	{
		if (string.IsNullOrEmpty(aError))
		{
			// Closes the loading popover opened by OnBtnConfirmClick before the success popup is
			// shown.
			UIManager.Instance.CloseCurrentPopover();
			UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_user_activation_success_title), LocalizationManager.GetString(EString.str_network_user_activation_success_message), LocalizationManager.GetString(EString.str_ok), null);
		}
		else
		{
			StartCoroutine(ShowFailedToActivateUser(aStatus, aError));
		}
	}
	
	/// <summary>
	/// aStatus is not used, and the popup shows aError as its message.
	/// </summary>
	private IEnumerator ShowFailedToActivateUser(int aStatus, string aError)
	{
		yield return new WaitForSeconds(0.5f);
		UIManager.Instance.CloseCurrentPopover();
		UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_user_activation_error), aError, LocalizationManager.GetString(EString.str_ok), null);
	}
}
