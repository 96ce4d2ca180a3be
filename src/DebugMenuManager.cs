/*
 * Debug hub screen. Each button loads one debug sub-screen (password, user creation, activation,
 * social) with a horizontal transition, and Back returns to the login screen.
 */
using UnityEngine;

public class DebugMenuManager : Manager
{
    public UILabel mLblBack;
    public UILabel mLblTitle;
    public UILabel mLblActivation;
    public UILabel mLblPassword;
    public UILabel mLblSocial;

    /// <summary>
    /// On back clicked
    /// </summary>
    public void OnBtnBackClick()
    {
        // Back targets LOGIN, while the debug sub-screens shown here go back to DEBUG.
        UIManager.Instance.Back(EScreenType.LOGIN);
    }

    /// <summary>
    /// On password clicked
    /// </summary>
    public void OnBtnPasswordClick()
    {
        UIManager.Instance.Load(EScreenType.DEBUG_PASSWORD, ETransitionType.HORIZONTAL);
    }

    /// <summary>
    /// On create user clicked
    /// </summary>
    public void OnBtnCreationClick()
    {
        UIManager.Instance.Load(EScreenType.DEBUG_CREATE_USER, ETransitionType.HORIZONTAL);
    }

    /// <summary>
    /// On activation clicked
    /// </summary>
    public void OnBtnActivationClick()
    {
        UIManager.Instance.Load(EScreenType.DEBUG_ACTIVATE_USER, ETransitionType.HORIZONTAL);
    }

    /// <summary>
    /// On social clicked
    /// </summary>
    public void OnBtnSocialClick()
    {
        UIManager.Instance.Load(EScreenType.DEBUG_SOCIAL, ETransitionType.HORIZONTAL);
    }

    /// <summary>
    /// Only the activation, password and social buttons have label fields here. The user creation
    /// button gets no text from this method.
    /// </summary>
    public override void UpdateStrings()
    {
        mLblBack.text = LocalizationManager.GetString(EString.str_back);
        mLblTitle.text = LocalizationManager.GetString(EString.str_debug_menu_title);
        mLblPassword.text = LocalizationManager.GetString(EString.str_debug_password);
        mLblActivation.text = LocalizationManager.GetString(EString.str_debug_activation);
        mLblSocial.text = LocalizationManager.GetString(EString.str_debug_social);
    }
}
