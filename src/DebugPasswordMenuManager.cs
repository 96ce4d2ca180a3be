using UnityEngine;
using System.Collections;

/// <summary>
/// Debug screen that changes a password through the chain bearer token, query user, change password
/// token, change password.
/// </summary>
public class DebugPasswordMenuManager : Manager
{
    public UILabel mLblBack;
    public UILabel mLblTitle;
    public UILabel mLblEmail;
    public UIInput mInputEmail;
    public UILabel mLblPassword;
    public UIInput mInputPassword;
    public UILabel mLblConfirm;

    /// <summary>
    /// Holds the real typed password; Util.ChangePassword keeps it in sync with the input field on
    /// every change.
    /// </summary>
    private string mPassword = string.Empty;

    public override void OnEnable () 
    {
        base.OnEnable();

        // Every step of the chain is a separate event, so all four handlers must be added here and
        // removed in OnDisable.
        NetworkManager.Instance.OnBearerToken += OnBearerToken;
        NetworkManager.Instance.OnQueryUser += OnQueryUser;
        NetworkManager.Instance.OnChangePasswordToken += OnChangePasswordToken;
        NetworkManager.Instance.OnChangePassword += OnChangePassword;
    }

    public override void OnDisable () 
    {
        base.OnDisable();

        NetworkManager.Instance.OnBearerToken -= OnBearerToken;
        NetworkManager.Instance.OnQueryUser -= OnQueryUser;
        NetworkManager.Instance.OnChangePasswordToken -= OnChangePasswordToken;
        NetworkManager.Instance.OnChangePassword -= OnChangePassword;
    }

    /// <summary>
    /// On Btn Back Click callback (Called from Anchors on Buttons)
    /// </summary>
    public void OnBtnBackClick()
    {        
        UIManager.Instance.Back(EScreenType.DEBUG);        
    }

    /// <summary>
    /// On Btn Confirm Click callback (Called from Anchors on Buttons)
    /// </summary>
    public void OnBtnConfirmClick()
    {                
        UIManager.Instance.ShowPopover(EPopoverScreenType.LOADING, true);
        NetworkManager.Instance.GetBearerToken();
    }

    /// <summary>
    /// On Password Input Change callback (Called from Anchors on Buttons)
    /// </summary>
    public void OnInputPasswordChange()
    {
        Util.ChangePassword(ref mInputPassword, ref mPassword);
    }

    public override void UpdateStrings()
    {
        mLblBack.text = LocalizationManager.GetString(EString.str_back);
        mLblTitle.text = LocalizationManager.GetString(EString.str_debug_password_menu_title);
        mLblEmail.text = LocalizationManager.GetString(EString.str_email); 
        mLblPassword.text = LocalizationManager.GetString(EString.str_connection_password);
        mLblConfirm.text = LocalizationManager.GetString(EString.str_password_menu_confirm);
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
            UserManager.Instance.UserData.Email = mInputEmail.value;
            // The query uses the bearer token stored by the previous step, so this must run only
            // after the token reply.
            NetworkManager.Instance.QueryUser(UserManager.Instance.UserData.BearerToken);
        }
        else
        {
            StartCoroutine(ShowFailedToChangePassword(aStatus, aError));
        }
    }

    /// <summary>
    /// Called when we receive the user query response
    /// </summary>
    /// <param name="aStatus">status</param>
    /// <param name="aError">error</param>
    private void OnQueryUser(int aStatus, string aError)
    {                
        if (string.IsNullOrEmpty(aError))
        {            
            // A change password token is requested only once the user query succeeds; any error
            // ends the chain with the failure popup.
            NetworkManager.Instance.GetChangePasswordToken();
        }
        else
        {
            StartCoroutine(ShowFailedToChangePassword( aStatus, aError));
        }
    }

    /// <summary>
    /// Called when we receive the change password token
    /// </summary>
    /// <param name="aStatus">status</param>
    /// <param name="aError">error</param>
    private void OnChangePasswordToken(int aStatus, string aError)
    {        
        if (string.IsNullOrEmpty(aError))
        {                   
            // Sends the value kept in mPassword rather than the input field text.
            NetworkManager.Instance.ChangePassword(new NetworkManager.PasswordInfo(mPassword));
        }
        else
        {
            StartCoroutine(ShowFailedToChangePassword(aStatus, aError));
        }
    }

    /// <summary>
    /// Called when we receive the change password response
    /// </summary>
    /// <param name="aStatus">status</param>
    /// <param name="aError">error</param>
    private void OnChangePassword(int aStatus, string aError)
    {        
        if (string.IsNullOrEmpty(aError))
        {
            UIManager.Instance.CloseCurrentPopover();
            UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_account_info_change_success_title), 
                                         LocalizationManager.GetString(EString.str_network_account_info_change_success_message), 
                                         LocalizationManager.GetString(EString.str_ok),
                                         null);           
        }
        else
        {
            StartCoroutine(ShowFailedToChangePassword( aStatus, aError));
        }
    }

    /// <summary>
    /// Show failed to change password popup with Unity 3.5 compatibility (because DOTween only works with Unity >= 4.3)
    /// </summary>
    /// <param name="aStatus"></param>
    /// <param name="aError"></param>
    /// <returns></returns>
    private IEnumerator ShowFailedToChangePassword(int aStatus, string aError)
    {
        // Delayed so the loading popover is not closed in the same frame it was shown.
        yield return new WaitForSeconds(0.5f);
        UIManager.Instance.CloseCurrentPopover();
        UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_network_account_info_change_error),
                                     aError, 
                                     LocalizationManager.GetString(EString.str_ok),
                                     null);
    }    

    #endregion
}
