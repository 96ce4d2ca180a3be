/*
 * Edits the logged-in user's profile and sends the change to the server through a chain of
 * NetworkManager callbacks. OnEnable fills the inputs from UserManager and subscribes four
 * handlers, which OnDisable removes. Confirm stores the form in mAccountInfo and asks for a bearer
 * token. Each successful reply starts the next request: account change, then activation token,
 * then user activation. Local user data is updated only after the account change succeeds. Any
 * error ends the chain and shows the server's message after a short delay.
 */
using UnityEngine;
using System.Collections;

public class AccountMenuManager : Manager
{
	private const float MAX_RATIO = 1.67f;

	// Labels
	public UILabel mLblAccount;
	public UILabel mLblFirstName;
	public UIInput mInputFirstName;
	public UILabel mLblLastName;
	public UIInput mInputLastName;
	public UIToggle mToggleFemale;
	public UILabel mLblFemale;
	public UIToggle mToggleMale;
	public UILabel mLblMale;
	public UILabel mLblEmail;
	public UIInput mInputEmail;
	public UILabel mLblStreet;
	public UIInput mInputStreet;
	public UILabel mLblCity;
	public UIInput mInputCity;
	public UILabel mLblPostalCode;
	public UIInput mInputPostalCode;
	public UILabel mLblCancel;
	public UILabel mLblConfirm;
	public UILabel mLblCopyright;
	
	// Sprites
	public UISprite mSpriteRosie;
	
	// Private Utility
	private NetworkManager.AccountInfo mAccountInfo;
	/// <summary>
	/// Holds "F" or "M" after a toggle changes, or the stored gender once info is loaded. It stays
	/// empty if neither happens before confirm.
	/// </summary>
	private string mGender = string.Empty;
	
	public override void OnEnable() 
	{
		base.OnEnable();
		UpdateInfo();
		
		float ratio = (float)Screen.height/(float)Screen.width;
		
		// Screens taller than 1.67:1 hide the sprite. For example, 1080x1920 gives 1.78 and hides
		// it, while 1536x2048 gives 1.33 and keeps it.
		if (ratio > MAX_RATIO)
		{
			mSpriteRosie.gameObject.SetActive(false);
		}
		
		NetworkManager.Instance.OnBearerToken += OnBearerToken;
		NetworkManager.Instance.OnUserActivationToken += OnUserActivationToken;
		NetworkManager.Instance.OnChangeAccountInfo += OnChangeAccountInfo;
		NetworkManager.Instance.OnActivateUser += OnActivateUser;
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		
		NetworkManager.Instance.OnBearerToken -= OnBearerToken;
		NetworkManager.Instance.OnUserActivationToken -= OnUserActivationToken;
		NetworkManager.Instance.OnChangeAccountInfo -= OnChangeAccountInfo;
		NetworkManager.Instance.OnActivateUser -= OnActivateUser;
	}
	
	public void OnGenderValueChanged()
	{
		// Any sender other than the female toggle, including the male toggle, sets "M".
		if (UIToggle.current == mToggleFemale) 
		{
			mGender = "F";
		}
		else 
		{
			mGender = "M";
		}
	}
	
	public void OnBtnBackClick()
	{
		UIManager.Instance.Back(EScreenType.MAIN);
	}
	
	public void OnBtnCancelClick()
	{
		UIManager.Instance.Back(EScreenType.MAIN);
	}
	
	public void OnBtnConfirmClick()
	{
		UIManager.Instance.ShowPopover(EPopoverScreenType.LOADING, true);
		// The form values are snapshotted here, and the later callbacks read this object rather
		// than the inputs.
		mAccountInfo = new NetworkManager.AccountInfo(mInputFirstName.value, mInputLastName.value, mInputEmail.value, mGender, mInputStreet.value, mInputCity.value, mInputPostalCode.value);
		NetworkManager.Instance.GetBearerToken();
	}
	
	public override void UpdateStrings()
	{
		mLblAccount.text = LocalizationManager.GetString(EString.str_my_account);
		mLblFirstName.text = LocalizationManager.GetString(EString.str_account_menu_first_name);
		mLblLastName.text = LocalizationManager.GetString(EString.str_account_menu_last_name);
		mLblFemale.text = LocalizationManager.GetString(EString.str_account_menu_female);
		mLblMale.text = LocalizationManager.GetString(EString.str_account_menu_male);
		mLblEmail.text = LocalizationManager.GetString(EString.str_email);
		mLblStreet.text = LocalizationManager.GetString(EString.str_account_menu_street);
		mLblCity.text = LocalizationManager.GetString(EString.str_account_menu_city);
		mLblPostalCode.text = LocalizationManager.GetString(EString.str_account_menu_postal_code);
		mLblCancel.text = LocalizationManager.GetString(EString.str_cancel);
		mLblConfirm.text = LocalizationManager.GetString(EString.str_account_menu_confirm);
		mLblCopyright.text = LocalizationManager.GetString(EString.str_copyright);
	}
	
	private void UpdateInfo()
	{
		// Nothing is filled in when there is no UserManager or nobody is logged in, so the inputs
		// keep their current contents.
		if (UserManager.Instance != null) 
		{
			if (UserManager.Instance.LoggedIn) 
			{
				mInputFirstName.value = UserManager.Instance.UserData.FirstName;
				mInputLastName.value = UserManager.Instance.UserData.LastName;
				mInputEmail.value = UserManager.Instance.UserData.Email;
				// Gender must be non-null here; any value other than "F" or "M" leaves both
				// toggles off. mGender is set after the toggles, whose changes overwrite it.
				mToggleFemale.value = (UserManager.Instance.UserData.Gender.CompareTo("F") == 0) ? true : false;
				mToggleMale.value = (UserManager.Instance.UserData.Gender.CompareTo("M") == 0) ? true : false;
				mGender = UserManager.Instance.UserData.Gender;
				mInputStreet.value = UserManager.Instance.UserData.Address;
				mInputCity.value = UserManager.Instance.UserData.City;
				mInputPostalCode.value = UserManager.Instance.UserData.PostalCode;
			}
		}
	}
	
	/// <summary>
	/// Copies the confirmed snapshot into the shared UserData. It is called only after the server
	/// has accepted the change.
	/// </summary>
	private void UpdateUserInfo()
	{
		UserManager.Instance.UserData.FirstName = mAccountInfo.mFirstName;
		UserManager.Instance.UserData.LastName = mAccountInfo.mLastName;
		UserManager.Instance.UserData.Email = mAccountInfo.mEmail;
		UserManager.Instance.UserData.Gender = mAccountInfo.mGender;
		UserManager.Instance.UserData.Address = mAccountInfo.mAddress;
		UserManager.Instance.UserData.City = mAccountInfo.mCity;
		UserManager.Instance.UserData.PostalCode = mAccountInfo.mPostalCode;
	}

	private void OnBearerToken(int aStatus, string aError)
	{
		if (string.IsNullOrEmpty(aError))
		{
			NetworkManager.Instance.ChangeAccountInfo(mAccountInfo);
		}
		else
		{
			StartCoroutine(ShowFailedToChangeAccountInfo(aStatus, aError));
		}
	}
	
	private void OnChangeAccountInfo(int aStatus, string aError)
	{
		if (string.IsNullOrEmpty(aError))
		{
			UpdateUserInfo();
			NetworkManager.Instance.GetUserActivationToken();
		}
		else
		{
			StartCoroutine(ShowFailedToChangeAccountInfo(aStatus, aError));
		}
	}
	
	private void OnUserActivationToken(int aStatus, string aError)
	{
		if (string.IsNullOrEmpty(aError))
		{
			// Activation reuses the password already stored in UserData, because this form has no
			// password input.
			NetworkManager.Instance.ActivateUser(new NetworkManager.ActivateUserInfo(UserManager.Instance.UserData.Password));
		}
		else
		{
			StartCoroutine(ShowFailedToChangeAccountInfo(aStatus, aError));
		}
	}
	
	private void OnActivateUser(int aStatus, string aError)
	{
		if (string.IsNullOrEmpty(aError))
		{
			// The loading popover opened on confirm is closed before the success popup is shown.
			UIManager.Instance.CloseCurrentPopover();
			UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_account_info_change_success_title), LocalizationManager.GetString(EString.str_network_account_info_change_success_message), LocalizationManager.GetString(EString.str_ok), null);
		}
		else
		{
			StartCoroutine(ShowFailedToChangeAccountInfo(aStatus, aError));
		}
	}
	
	/// <summary>
	/// aStatus is not used, and the popup shows aError as its message. The 0.5 s wait comes before
	/// the loading popover is closed.
	/// </summary>
	private IEnumerator ShowFailedToChangeAccountInfo(int aStatus, string aError)
	{
		yield return new WaitForSeconds(0.5f);
		UIManager.Instance.CloseCurrentPopover();
		UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_account_info_change_error), aError, LocalizationManager.GetString(EString.str_ok), null);
	}
}
