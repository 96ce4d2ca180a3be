/*
 * Reads the email typed in the popover a tenth of a second after the validate click and checks it,
 * showing the one-button popup on a blank or malformed value while the popover stays open. A valid
 * email is stored on the shared UserData. LoginMenuManager is then told a signup is under way, and
 * only after that is the bearer token requested from NetworkManager.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Popover that asks for an email and starts the signup chain, whose replies are handled by
/// LoginMenuManager.
/// </summary>
public class SignupPopoverManager : Manager
{
    /// <summary>
    /// Scene fills this field by reflection, looking it up by this exact name, so renaming it
    /// leaves it null and the valid-email branch then fails.
    /// </summary>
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
        StartCoroutine(Signup());
    }

    public override void UpdateStrings()
    {
        mLblTItle.text = LocalizationManager.GetString(EString.str_signup_title);
        mLblMessage.text = LocalizationManager.GetString(EString.str_signup_message);
        mLblEmail.text = LocalizationManager.GetString(EString.str_email);
        mLblValidate.text = LocalizationManager.GetString(EString.str_signup_validate);        
    }   

    #region Private Methods

    /// <summary>
    /// Checks the email, then asks for the bearer token that starts the signup chain
    /// </summary>
    /// <returns></returns>
    private IEnumerator Signup()
    {
        yield return new WaitForSeconds(0.1f);

        // Reset on every attempt so the required highlight from an earlier blank try clears once
        // the field is filled.
        mSpriteEmail.spriteName = "textfield_connection";        
        if (string.IsNullOrEmpty(mInputEmail.value))                   
        {
            mSpriteEmail.spriteName = "textfield_connection_required";

            UIManager.Instance.ShowPopup( LocalizationManager.GetString(EString.str_network_login_error_title),
                                          LocalizationManager.GetString(EString.str_field_required), 
                                          LocalizationManager.GetString(EString.str_ok),
                                          null);
        }
        else if (!EmailValidator.IsEmail(mInputEmail.value))
        {            
            UIManager.Instance.ShowPopup( LocalizationManager.GetString(EString.str_network_login_error_title),
                                          LocalizationManager.GetString(EString.str_invalid_email), 
                                          LocalizationManager.GetString(EString.str_ok),
                                          null);
        }
        else
        {                                    
            // Passing true stacks the loading popover over this one instead of closing it.
            UIManager.Instance.ShowPopover(EPopoverScreenType.LOADING, true);

            // Stored before the request chain starts because MailManager later sends the signup
            // mail to UserData.Email.
            UserManager.Instance.UserData.Email = mInputEmail.value;
            mLoginMenuManager.SetNetworkQuery(LoginMenuManager.NetworkQuery.SIGNUP);
            NetworkManager.Instance.GetBearerToken();
        }         
    }

    #endregion
}
