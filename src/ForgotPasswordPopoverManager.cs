/*
 * Popover that checks the entered email and, when it passes, hands the reset request to
 * LoginMenuManager. Validate starts the ForgotPassword coroutine, which waits briefly and shows a
 * popup for an empty or malformed address. Otherwise it shows a loading popover, stores the email,
 * marks the query as FORGOT_PASSWORD and requests a bearer token. LoginMenuManager's
 * forgot-password handlers carry on from that token.
 */
using UnityEngine;
using System.Collections;

public class ForgotPasswordPopoverManager : Manager
{
    public LoginMenuManager mLoginMenuManager;

    public UILabel mLblTItle;
    public UILabel mLblMessage;
    public UILabel mLblEmail;
    public UISprite mSpriteEmail;
    public UIInput mInputEmail;
    public UILabel mLblValidate;

    /// <summary>
    /// On close
    /// </summary>
    public void OnBtnCloseClick()
    {        
        UIManager.Instance.CloseCurrentPopover();
    }

    /// <summary>
    /// On validate
    /// </summary>
    public void OnBtnValidateClick()
    {
        StartCoroutine(ForgotPassword());
    }

    public override void UpdateStrings()
    {
        mLblTItle.text = LocalizationManager.GetString(EString.str_forgot_password_title);
        mLblMessage.text = LocalizationManager.GetString(EString.str_forgot_password_message);
        mLblEmail.text = LocalizationManager.GetString(EString.str_email);
        mLblValidate.text = LocalizationManager.GetString(EString.str_forgot_password_validate);        
    }   

    #region Private Methods

    /// <summary>
    /// Used to forgot the password with Unity 3.5 compatibility (WaitForSeconds)
    /// </summary>
    /// <returns></returns>
    private IEnumerator ForgotPassword()
    {
        yield return new WaitForSeconds(0.1f);

        // Resetting the sprite first clears a required marker left from an earlier empty attempt.
        mSpriteEmail.spriteName = "textfield_connection";        
        if (string.IsNullOrEmpty(mInputEmail.value))                   
        {
            if (string.IsNullOrEmpty(mInputEmail.value))
             {            
                mSpriteEmail.spriteName = "textfield_connection_required";
             }

            UIManager.Instance.ShowPopup( LocalizationManager.GetString(EString.str_network_login_error_title),
                                          LocalizationManager.GetString(EString.str_field_required), 
                                          LocalizationManager.GetString(EString.str_ok),
                                          null);
        }
        else if (!EmailValidator.IsEmail(mInputEmail.value))
        {            
            // EmailValidator decides the format; a failed check keeps the normal sprite and only
            // shows the popup.
            UIManager.Instance.ShowPopup( LocalizationManager.GetString(EString.str_network_login_error_title),
                                          LocalizationManager.GetString(EString.str_invalid_email), 
                                          LocalizationManager.GetString(EString.str_ok),
                                          null);
        }
        else
        {                                    
            UIManager.Instance.ShowPopover(EPopoverScreenType.LOADING, true);

            // The address goes into UserData here rather than being passed to the token request.
            UserManager.Instance.UserData.Email = mInputEmail.value;
            // This must be set before GetBearerToken, because LoginMenuManager's bearer-token and
            // user-query handlers return early unless the query matches. With FORGOT_PASSWORD set,
            // the login and signup chains ignore this token.
            mLoginMenuManager.SetNetworkQuery(LoginMenuManager.NetworkQuery.FORGOT_PASSWORD);
            NetworkManager.Instance.GetBearerToken();
        }         
    }

    #endregion
}
