/*
 * A settings panel that opens and closes by its own active state and listens for the network
 * logout result only while active. Account closes it and loads the account screen. Logout shows
 * the loading popover and asks the network manager to log out. OnLogout then either returns to the
 * login screen or closes the popover and shows an error popup.
 */
using UnityEngine;

/// <summary>
/// Settings page opened from the HUD: the account screen and logout.
/// </summary>
public class SettingsManager : Manager
{
	// Labels
	public UILabel mLblAccount;
	public UILabel mLblLogout;
	
	public override void OnEnable()
	{
		base.OnEnable();
		
		NetworkManager.Instance.OnLogout += OnLogout;
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		
		NetworkManager.Instance.OnLogout -= OnLogout;
	}
	
	public bool IsOpen()
	{
		return gameObject.activeSelf;
	}
	
	public void Open()
	{
		gameObject.SetActive(true);
	}
	
	public void Close()
	{
		gameObject.SetActive(false);
	}
	
	public void OnBtnAccountClick()
	{
		Close();
		UIManager.Instance.Load(EScreenType.ACCOUNT, ETransitionType.HORIZONTAL);
	}
	
	public void OnBtnLogoutClick()
	{
		UIManager.Instance.ShowPopover(EPopoverScreenType.LOADING, true);
		NetworkManager.Instance.Logout();
	}
	
	public override void UpdateStrings()
	{
		mLblAccount.text = LocalizationManager.GetString(EString.str_settings_account);
		mLblLogout.text = LocalizationManager.GetString(EString.str_settings_logout);
	}
	
	/// <summary>
	/// Any non-empty aError counts as failure, whatever aStatus holds.
	/// </summary>
	private void OnLogout(int aStatus, string aError)
	{
		if (string.IsNullOrEmpty(aError))
		{
			// Close disables the panel, which also unhooks this handler through OnDisable before
			// the login screen loads.
			Close();
			UserManager.Instance.LoggedIn = false;
			UIManager.Instance.Load(EScreenType.LOGIN, ETransitionType.HORIZONTAL);
		}
		else
		{
			UIManager.Instance.CloseCurrentPopover();
			UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_error), LocalizationManager.GetString(EString.str_network_logout_error), LocalizationManager.GetString(EString.str_ok), null);
		}
	}
}
