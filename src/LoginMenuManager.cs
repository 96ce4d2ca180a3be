using UnityEngine;
using System.Collections;

/// <summary>
/// Login screen that owns the network handlers for login, forgot password and signup, which all
/// listen to the same events.
/// </summary>
public class LoginMenuManager : Manager
{
    #region Subclasses
    public enum NetworkQuery
    {
        /// <summary>
        /// NONE makes every guarded handler ignore replies until a flow sets a query kind.
        /// </summary>
        NONE = -1,
        LOGIN,
        FORGOT_PASSWORD,
        SIGNUP
    }
    #endregion

    /// <summary>
    /// Pictures menu manager (used to clean pictures)
    /// </summary>
    public PicturesMenuManager mPicturesMenuManager;

    public UILabel mLblLanguage;
    public UISprite mSpriteLogo;
    public UILabel mLblLogin;
    public UILabel mLblSignup;
    public UILabel mLblCopyright;
    public GameObject mBtnDebug;
    public UILabel mLblDebug;

	// Used for network query
	private NetworkQuery mNetworkQuery = NetworkQuery.NONE;
    
    /// <summary>
    /// On Enable
    /// </summary>
    public override void OnEnable ()
	{
		base.OnEnable();

        mBtnDebug.SetActive(DebugManager.Instance.mShowDebug);

        // Destroys the last session's pictures each time the login screen is enabled.
        CleanPictures();

		NetworkManager.Instance.OnLogin += Connection_OnLogin;
        // Three handlers share OnBearerToken and OnQueryUser; each one checks mNetworkQuery so
        // only the active flow reacts.
        NetworkManager.Instance.OnBearerToken += Connection_OnBearerToken;
        NetworkManager.Instance.OnQueryUser += Connection_OnQueryUser;
        NetworkManager.Instance.OnQueryPictures += Connection_OnQueryPictures;

        NetworkManager.Instance.OnBearerToken += ForgotPassword_OnBearerToken;
        NetworkManager.Instance.OnQueryUser += ForgotPassword_OnQueryUser;
        NetworkManager.Instance.OnChangePasswordToken += ForgotPassword_OnChangePasswordToken;
		MailManager.Instance.OnMailSent += ForgotPassword_OnMailSent;

        NetworkManager.Instance.OnBearerToken += Signup_OnBearerToken;
        NetworkManager.Instance.OnQueryUser += Signup_OnQueryUser;
		NetworkManager.Instance.OnCreateUser += Signup_OnCreateUser;
        NetworkManager.Instance.OnUserActivationToken += Signup_OnUserActivationToken;
        MailManager.Instance.OnMailSent += Signup_OnMailSent;
	}

	public override void OnDisable ()
	{
		base.OnDisable();

		NetworkManager.Instance.OnLogin -= Connection_OnLogin;
        NetworkManager.Instance.OnBearerToken -= Connection_OnBearerToken;
        NetworkManager.Instance.OnQueryUser -= Connection_OnQueryUser;
        NetworkManager.Instance.OnQueryPictures -= Connection_OnQueryPictures;

		NetworkManager.Instance.OnBearerToken -= ForgotPassword_OnBearerToken;
		NetworkManager.Instance.OnQueryUser -= ForgotPassword_OnQueryUser;
		NetworkManager.Instance.OnChangePasswordToken -= ForgotPassword_OnChangePasswordToken;
		MailManager.Instance.OnMailSent -= ForgotPassword_OnMailSent;

		NetworkManager.Instance.OnBearerToken -= Signup_OnBearerToken;
		NetworkManager.Instance.OnQueryUser -= Signup_OnQueryUser;
		NetworkManager.Instance.OnCreateUser -= Signup_OnCreateUser;
        NetworkManager.Instance.OnUserActivationToken -= Signup_OnUserActivationToken;
		MailManager.Instance.OnMailSent -= Signup_OnMailSent;
	}

	public void OnBtnLanguageClick()
	{
        ChangeLanguage();
        UpdateStrings();
	}

    /// <summary>
    /// On Btn Login Click callback (Called from Anchors on Buttons)
    /// </summary>
    public void OnBtnLoginClick()
    {        
        UIManager.Instance.ShowPopover(EPopoverScreenType.CONNECTION, true);
    }
    
    /// <summary>
    /// On Btn Signup Click callback (Called from Anchors on Buttons)
    /// </summary>
    public void OnBtnSignupClick()
    {
        UIManager.Instance.ShowPopover(EPopoverScreenType.SIGNUP, true);
    }

    /// <summary>
    /// On Btn debug Click callback (Called from Anchors on Buttons)
    /// </summary>
	public void OnBtnDebugClick()
    {
        UIManager.Instance.Load(EScreenType.DEBUG, ETransitionType.HORIZONTAL);
    }

    public override void UpdateStrings()
    {
        // The button shows the other language's name, the one a click switches to.
        mLblLanguage.text = LocalizationManager.CurrentLanguage == ELanguage.English ? "Français" : "English";
        mSpriteLogo.spriteName = "logo_taltator_" + LocalizationManager.CurrentLanguageAsShortString;
        // Marked dirty so NGUI redraws the logo with the new sprite at once.
        mSpriteLogo.SetDirty();
        mLblLogin.text = LocalizationManager.GetString(EString.str_login_connect);
        mLblSignup.text = LocalizationManager.GetString(EString.str_login_signup);
        mLblDebug.text = LocalizationManager.GetString(EString.str_debug);   
        mLblCopyright.text = LocalizationManager.GetString(EString.str_copyright);
    }

    #region Public Methods

    /// <summary>
    /// Change language
    /// </summary>
    private void ChangeLanguage()
    {
        switch (LocalizationManager.CurrentLanguage)
        {
            case ELanguage.English:
                LocalizationManager.CurrentLanguage = ELanguage.French;
                break;
            case ELanguage.French:
                LocalizationManager.CurrentLanguage = ELanguage.English;
                break;
            // Any language other than English or French falls back to English.
            default:
                LocalizationManager.CurrentLanguage = ELanguage.English;
                break;
        }

        // Saves straight away so the chosen language is kept across launches.
        SaveManager.Save();
    }

    /// <summary>
    /// Called to set the kind of network query
    /// </summary>
    /// <param name="aNetworkQuery">network query</param>
    public void SetNetworkQuery(LoginMenuManager.NetworkQuery aNetworkQuery)
    {
        mNetworkQuery = aNetworkQuery;
    }

    #endregion

	#region Login Methods

    /// <summary>
    /// Called when we receive the login response
    /// </summary>
    /// <param name="aStatus">status</param>
    /// <param name="aError">error</param>
	private void Connection_OnLogin(int aStatus, string aError)
	{		
		if (string.IsNullOrEmpty(aError))
		{   
			// The login reply has no query guard, so the token request is sent for any login
			// success.
			NetworkManager.Instance.GetBearerToken();
		}
		else
		{
			StartCoroutine(ShowFailedToLogin(aStatus, aError));
		}
	}
    
    /// <summary>
    /// Called when we receive the bearer token
    /// </summary>
    /// <param name="aStatus">status</param>
    /// <param name="aError">error</param>
    private void Connection_OnBearerToken(int aStatus, string aError)
    {       
        if(mNetworkQuery != NetworkQuery.LOGIN)
            return;
        
        if (string.IsNullOrEmpty(aError))
        {            
            NetworkManager.Instance.QueryUser(UserManager.Instance.UserData.BearerToken);
        }
        else
        {
            StartCoroutine(ShowFailedToLogin(aStatus, aError));
        }
    }
    
    /// <summary>
    /// Called when we receive the user query response
    /// </summary>
    /// <param name="aStatus">status</param>
    /// <param name="aError">error</param>
    private void Connection_OnQueryUser(int aStatus, string aError)
    {          
        if(mNetworkQuery != NetworkQuery.LOGIN)
            return;
        
        if (string.IsNullOrEmpty(aError))
        {            
            NetworkManager.Instance.QueryPictures();
        }
        else
        {
            StartCoroutine(ShowFailedToLogin(aStatus, aError));
        }
    }
    
    /// <summary>
    /// Called when we receive the pictures query response
    /// </summary>
    /// <param name="aStatus">status</param>
    /// <param name="aError">error</param>
    private void Connection_OnQueryPictures(int aStatus, string aError)
    {
        // Runs on any pictures reply, error or not, and has no query guard.
        UserManager.Instance.LoggedIn = true;
        UIManager.Instance.Load( EScreenType.MAIN, ETransitionType.HORIZONTAL);
    }
    
    /// <summary>
    /// Show failed to login popup with Unity 3.5 compatibility (because DOTween only works with Unity >= 4.3)
    /// </summary>
    /// <param name="aStatus"></param>
    /// <param name="aError"></param>
    /// <returns></returns>
    private IEnumerator ShowFailedToLogin(int aStatus, string aError)
    {        
        yield return new WaitForSeconds(0.5f);
        UIManager.Instance.CloseCurrentPopover();
        
        // 404 shows the unknown user message, 401 the wrong password message, and anything else
        // the generic one.
        if (aStatus == 404)
        {
            UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_login_error_title),
                                         LocalizationManager.GetString(EString.str_network_login_error_message_user), 
                                         LocalizationManager.GetString(EString.str_ok),
                                         null);
        }
        else if (aStatus == 401)
        {
            UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_login_error_title),
                                         LocalizationManager.GetString(EString.str_network_login_error_message_password), 
                                         LocalizationManager.GetString(EString.str_ok), 
                                         null);
        }
        else
        {
            UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_login_error_title),
                                         LocalizationManager.GetString(EString.str_network_login_error_message), 
                                         LocalizationManager.GetString(EString.str_ok), 
                                         null);
        }
    }    
    
    #endregion

	#region Forgot Password Methods

    /// <summary>
    /// Called when we receive the bearer token
    /// </summary>
    /// <param name="aStatus">status</param>
    /// <param name="aError">error</param>
    private void ForgotPassword_OnBearerToken(int aStatus, string aError)
    {
		if(mNetworkQuery != NetworkQuery.FORGOT_PASSWORD)
			return;

		if (string.IsNullOrEmpty(aError))
        {
			NetworkManager.Instance.QueryUser(UserManager.Instance.UserData.BearerToken);
        }
        else
        {
			StartCoroutine(ShowFailedForgotPassword(aStatus, aError));
        }
    }

    /// <summary>
    /// Called when we receive the user query response
    /// </summary>
    /// <param name="aStatus">status</param>
    /// <param name="aError">error</param>
    private void ForgotPassword_OnQueryUser(int aStatus, string aError)
    {
		if(mNetworkQuery != NetworkQuery.FORGOT_PASSWORD)
			return;
		
		if (string.IsNullOrEmpty(aError))
        {            
			NetworkManager.Instance.GetChangePasswordToken();
        }
        else
        {
			// A failed user lookup shows a fixed localized message instead of the raw error text.
			StartCoroutine(ShowFailedForgotPassword(aStatus, aError, false));
        }
    }

	/// <summary>
    /// Called when we receive the change password token
    /// </summary>
    /// <param name="aStatus">status</param>
    /// <param name="aError">error</param>
    private void ForgotPassword_OnChangePasswordToken(int aStatus, string aError)
    {
		// Token is used for the email bouton, thus we don't check if network query is Forgot Password
		if (string.IsNullOrEmpty(aError))
        {            
			MailManager.Instance.SendMail_ForgotPassword();
        }
        else
        {
			StartCoroutine(ShowFailedForgotPassword(aStatus, aError));
        }
    }

    /// <summary>
    /// Called when we receive the mail sent response
    /// </summary>
    /// <param name="aError">error</param>
    private void ForgotPassword_OnMailSent(string aError)
    {
        if (mNetworkQuery != NetworkQuery.FORGOT_PASSWORD)
            return;
		
		if (string.IsNullOrEmpty(aError))
        {	
			StartCoroutine(ShowSuccessForgotPassword(aError));
        }
        else
        {	
			// Mail replies have no HTTP status, so 0 is passed.
			StartCoroutine(ShowFailedForgotPassword(0, aError));
        }
    }

    /// <summary>
    /// Show forgot password mail sent popup with Unity 3.5 compatibility (because DOTween only works with Unity >= 4.3)
    /// </summary>
    /// <param name="aError"></param>
    /// <returns></returns>
    private IEnumerator ShowSuccessForgotPassword(string aError)
    {
		yield return new WaitForSeconds(0.5f);
		UIManager.Instance.CloseCurrentPopover();
		UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_forgot_password_mail_title), 
		                             LocalizationManager.GetString(EString.str_network_forgot_password_mail_message), 
		                             LocalizationManager.GetString(EString.str_ok),
		                             null);
    }
	
	/// <summary>
	/// Show failed forgot password popup with Unity 3.5 compatibility (because DOTween only works with Unity >= 4.3)
	/// </summary>
	/// <param name="aStatus"></param>
	/// <param name="aError"></param>
	/// <returns></returns>
	private IEnumerator ShowFailedForgotPassword(int aStatus, string aError, bool aShowError = true)
	{
		yield return new WaitForSeconds(0.5f);
		UIManager.Instance.CloseCurrentPopover();
		UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_error),
		                             aShowError ? aError : LocalizationManager.GetString(EString.str_network_forgot_password_error_message), 
		                             LocalizationManager.GetString(EString.str_ok),
		                             null);
	}
	
	#endregion

	#region Signup Methods
    
    /// <summary>
    /// Called when we receive the bearer token
    /// </summary>
    /// <param name="aStatus">status</param>
    /// <param name="aError">error</param>
    private void Signup_OnBearerToken(int aStatus, string aError)
    {       
        if(mNetworkQuery != NetworkQuery.SIGNUP)
            return;
        
        if (string.IsNullOrEmpty(aError))
        {            
            NetworkManager.Instance.QueryUser(UserManager.Instance.UserData.BearerToken);
        }
        else
        {
            StartCoroutine(ShowFailedToSignup(aStatus, "network"));
        }
    }
    
    /// <summary>
    /// Called when we receive the user query response
    /// </summary>
    /// <param name="aStatus">status</param>
    /// <param name="aError">error</param>
    private void Signup_OnQueryUser(int aStatus, string aError)
    {           
        if (mNetworkQuery != NetworkQuery.SIGNUP)
            return;
        
        // In signup a successful user query means the email is already taken, so success is the
        // failure case.
        if (string.IsNullOrEmpty(aError))
        {            
            StartCoroutine(ShowFailedToSignup(aStatus, "user"));
        }
        else
        {
            // The account is created with the stored email only; other fields are empty and gender
            // is fixed to "F".
            NetworkManager.AccountInfo accountInfo = new NetworkManager.AccountInfo(string.Empty, string.Empty, 
                                                                                    UserManager.Instance.UserData.Email, 
                                                                                    "F", 
                                                                                    string.Empty, string.Empty, string.Empty);
            NetworkManager.Instance.CreateUser(accountInfo);
        }
    }
    
    /// <summary>
    /// Called when we receive the user creation response
    /// </summary>
    /// <param name="aStatus">status</param>
    /// <param name="aError">error</param>
    private void Signup_OnCreateUser (int aStatus, string aError)
    {        
        if(mNetworkQuery != NetworkQuery.SIGNUP)
            return;
        
        if (string.IsNullOrEmpty(aError))
        {
            NetworkManager.Instance.GetUserActivationToken();
        }
        else
        {
            StartCoroutine(ShowFailedToSignup(aStatus, "network"));
        }
    }


    /// <summary>
    /// Called when we receive the user activation token
    /// </summary>
    /// <param name="aStatus">status</param>
    /// <param name="aError">error</param>
    private void Signup_OnUserActivationToken(int aStatus, string aError)
    {        
        if(mNetworkQuery != NetworkQuery.SIGNUP)
            return;
        
        if (string.IsNullOrEmpty(aError))
        {            
            MailManager.Instance.SendMail_Signup();
        }
        else
        {
            StartCoroutine(ShowFailedToSignup(aStatus, "network"));
        }
    }

    /// <summary>
    /// Called when we receive the mail sent response
    /// </summary>
    /// <param name="aError">error</param>
    private void Signup_OnMailSent(string aError)
    {
		if (mNetworkQuery != NetworkQuery.SIGNUP)
			return;
		
		if (string.IsNullOrEmpty(aError))
        {	
			StartCoroutine(ShowSuccessToSignup(aError));
		}
		else
		{	
			StartCoroutine(ShowFailedToSignup(0, "network"));
		}
	}

    /// <summary>
    /// Show signup mail sent popup with Unity 3.5 compatibility (because DOTween only works with Unity >= 4.3)
    /// </summary>
    /// <param name="aError"></param>
    /// <returns></returns>
    private IEnumerator ShowSuccessToSignup(string aError)
    {
		yield return new WaitForSeconds(0.5f);
		UIManager.Instance.CloseCurrentPopover();
		UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_signup_mail_title), 
		                             LocalizationManager.GetString(EString.str_network_signup_mail_message), 
		                             LocalizationManager.GetString(EString.str_ok),
		                             null);
    }

    /// <summary>
    /// Show failed to signup popup with Unity 3.5 compatibility (because DOTween only works with Unity >= 4.3)
    /// </summary>
    /// <param name="aStatus"></param>
    /// <param name="aError"></param>
    /// <returns></returns>
    private IEnumerator ShowFailedToSignup(int aStatus, string aError)
    {
		yield return new WaitForSeconds(0.5f);
		UIManager.Instance.CloseCurrentPopover();
		// Only the exact tag "network" shows the network message; any other tag shows the user
		// exists message.
		if (aError.CompareTo("network") == 0)
		{		
			UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_error), 
			                             LocalizationManager.GetString(EString.str_network_signup_error_message_network), 
		                                 LocalizationManager.GetString(EString.str_ok),
		                                 null);
		}
		else
		{
			UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_error), 
			                             LocalizationManager.GetString(EString.str_network_signup_error_message_user), 
			                             LocalizationManager.GetString(EString.str_ok),
			                             null);
        }
    }
    
    #endregion

    #region Private Methods

    /// <summary>
    /// Used to destroy and clean pictures
    /// </summary>
    private void CleanPictures()
    {
        // Pictures are unparented before DestroyImmediate, then the list is cleared and flagged
        // unpopulated so it is filled again.
        if (mPicturesMenuManager.Pictures.Count != 0)
        {
            for (int i = 0 ; i < mPicturesMenuManager.Pictures.Count ; i++ )
            {
                mPicturesMenuManager.Pictures[i].transform.parent = null;
                DestroyImmediate(mPicturesMenuManager.Pictures[i].gameObject);
            }
        }

        mPicturesMenuManager.Pictures.Clear();
        mPicturesMenuManager.PicturesPopulated = false;	       
    }
    
    #endregion
}
