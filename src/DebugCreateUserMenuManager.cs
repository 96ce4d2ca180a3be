/*
 * Debug screen that creates a user account from the form fields through a two-step network chain.
 * Clicking create shows a loading popover and asks NetworkManager for a bearer token.
 * OnBearerToken then reads the form and calls CreateUser, and OnCreateUser closes the popover and
 * shows a success popup. A failure at either step goes through ShowFailedToCreateUser, which
 * closes the popover and shows the server's error text. Both handlers are subscribed only while
 * the component is enabled.
 */
using UnityEngine;
using System.Collections;

public class DebugCreateUserMenuManager : Manager
{
    public UILabel mLblBack;
    public UILabel mLblTitle;
    public UILabel mLblTitleContact;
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
    public UILabel mLblTitleShipping;
    public UILabel mLblStreet;
    public UIInput mInputStreet;
    public UILabel mLblCity;
    public UIInput mInputCity;
    public UILabel mLblPostalCode;
    public UIInput mInputPostalCode;
    public UILabel mLblConfirm;

    /// <summary>
    /// Holds the account data of the last creation request built in OnBearerToken.
    /// </summary>
    private NetworkManager.AccountInfo mAccountInfo;
    /// <summary>
    /// Starts empty and is sent as it stands when neither gender toggle was touched.
    /// </summary>
    private string mGender = string.Empty;	// "M" or "F"

    public override void OnEnable () 
    {
        base.OnEnable();

        // OnBearerToken has no query filter, so any bearer token response that arrives while this
        // screen is enabled starts a user creation.
        NetworkManager.Instance.OnBearerToken += OnBearerToken;
        NetworkManager.Instance.OnCreateUser += OnCreateUser;
    }

    public override void OnDisable () 
    {
        base.OnDisable();

        // Removing both handlers keeps a disabled screen from reacting to later network responses.
        NetworkManager.Instance.OnBearerToken -= OnBearerToken;
        NetworkManager.Instance.OnCreateUser -= OnCreateUser;
    }

    /// <summary>
    /// On Gender Value Changed callback (Called from Anchors on Toggles)
    /// </summary>
    public void OnGenderValueChanged()
    {
        // UIToggle.current is the toggle that raised the change; any toggle other than
        // mToggleFemale, including mToggleMale, sets "M".
        if ((UIToggle.current == mToggleFemale))
        {
            mGender = "F";
        }            
        else
        {
            mGender = "M";
        }
    }

    /// <summary>
    /// On Btn Back Click callback (Called from Anchors on Buttons)
    /// </summary>
    public void OnBtnBackClick()
    {        
        UIManager.Instance.Back(EScreenType.DEBUG);        
    }

    /// <summary>
    /// On Btn Create User Click callback (Called from Anchors on Buttons)
    /// </summary>
    public void OnBtnCreateUserClick()
    {                
        // The loading popover stays up across both requests. Only the success branch of
        // OnCreateUser or ShowFailedToCreateUser closes it.
        UIManager.Instance.ShowPopover(EPopoverScreenType.LOADING, true);
        NetworkManager.Instance.GetBearerToken();
    }

    /// <summary>
    /// Fills all thirteen labels from LocalizationManager for the current language; the input
    /// fields keep whatever the user typed.
    /// </summary>
    public override void UpdateStrings()
    {
        mLblBack.text = LocalizationManager.GetString(EString.str_back);
        mLblTitle.text = LocalizationManager.GetString(EString.str_debug_create_menu_title);
        mLblTitleContact.text = LocalizationManager.GetString(EString.str_account_menu_contact);
        mLblFirstName.text = LocalizationManager.GetString(EString.str_account_menu_first_name);
        mLblLastName.text = LocalizationManager.GetString(EString.str_account_menu_last_name);
        mLblFemale.text = LocalizationManager.GetString(EString.str_account_menu_female);
        mLblMale.text = LocalizationManager.GetString(EString.str_account_menu_male);
        mLblEmail.text = LocalizationManager.GetString(EString.str_email);
        mLblTitleShipping.text = LocalizationManager.GetString(EString.str_account_menu_shipping);
        mLblStreet.text = LocalizationManager.GetString(EString.str_account_menu_street);
        mLblCity.text = LocalizationManager.GetString(EString.str_account_menu_city);
        mLblPostalCode.text = LocalizationManager.GetString(EString.str_account_menu_postal_code);
        mLblConfirm.text = LocalizationManager.GetString(EString.str_debug_creation);
    }

    #region Private Methods

    /// <summary>
    /// Called when we receive the bearer token
    /// </summary>
    /// <param name="aStatus">status</param>
    /// <param name="aError">error</param>
    private void OnBearerToken(int aStatus, string aError)
    {              
        if (string.IsNullOrEmpty(aError))
        {            
            // Field values are read when the token arrives, not when the button was clicked, so
            // edits made in between are the ones sent.
            UserManager.Instance.UserData.Email = mInputEmail.value;
            // mGender may still be an empty string here if no toggle changed.
            mAccountInfo = new NetworkManager.AccountInfo( mInputFirstName.value, mInputLastName.value, mInputEmail.value, mGender, mInputStreet.value, mInputCity.value, mInputPostalCode.value);
            NetworkManager.Instance.CreateUser(mAccountInfo);
        }
        else
        {
            // A token failure skips CreateUser entirely, and aError is shown word for word in the
            // popup.
            StartCoroutine(ShowFailedToCreateUser(aStatus, aError));
        }
    }

    /// <summary>
    /// Called when we receive the user creation response
    /// </summary>
    /// <param name="aStatus">status</param>
    /// <param name="aError">error</param>
    private void OnCreateUser(int aStatus, string aError)
    {                
        if (string.IsNullOrEmpty(aError))
        {
            UIManager.Instance.CloseCurrentPopover();
            UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_user_creation_success_title), 
                                         LocalizationManager.GetString(EString.str_network_user_creation_success_message), 
                                         LocalizationManager.GetString(EString.str_ok),
                                         null);           
        }
        else
        {
            StartCoroutine(ShowFailedToCreateUser(aStatus, aError));
        }
    }

    /// <summary>
    /// Show failed to create user popup with Unity 3.5 compatibility (because DOTween only works with Unity >= 4.3)
    /// </summary>
    /// <param name="aStatus"></param>
    /// <param name="aError"></param>
    /// <returns></returns>
    private IEnumerator ShowFailedToCreateUser(int aStatus, string aError)
    {
        // WaitForSeconds counts scaled time, so the loading popover stays visible half a second
        // before being replaced by the error popup.
        yield return new WaitForSeconds(0.5f);
        UIManager.Instance.CloseCurrentPopover();
        UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_user_creation_error),
                                     aError, 
                                     LocalizationManager.GetString(EString.str_ok),
                                     null);
    }    

    #endregion
}
