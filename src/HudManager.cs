/*
 * Heads-up bar that shows the user's first name and a logo for the current language. It toggles
 * the settings panel with a pair of closed/opened buttons and forwards UpdateStrings to the
 * manager in mManager.
 */
using UnityEngine;

public class HudManager : Manager
{
    public SettingsManager mSettings;
    public Manager mManager;
    public UILabel mLblName;
    public GameObject mLogo;
    public GameObject mButtonClosed;
    public GameObject mButtonOpened;

    public override void OnEnable()
    {
        base.OnEnable();

        // Each enable shows the closed-state button, whatever state it was left in.
        mButtonClosed.SetActive(true);
        mButtonOpened.SetActive(false);
    }

    public override void UpdateStrings()
    {        
        mLblName.text = UserManager.Instance.UserData.FirstName;
        UIButton buttonLogo = mLogo.GetComponent<UIButton>();
        string spriteName = "logo_taltator_" + LocalizationManager.CurrentLanguageAsShortString;
        // The logo may be a button or a plain sprite. For a button the normal sprite is replaced;
        // otherwise a UISprite on mLogo is expected.
        if (buttonLogo)
        {
            buttonLogo.normalSprite = spriteName;
        }
        else
        {
            UISprite spriteLogo = mLogo.GetComponent<UISprite>();
            spriteLogo.spriteName = spriteName;
        }

        mManager.UpdateStrings();
    }

    /// <summary>
    /// On Btn Open/Close Settings Click callback (Called from Anchors on Buttons)
    /// </summary>
    public void OnBtnSettingsClick()
    {                
        // The two buttons are swapped together so that one is active at a time, matching the
        // panel's open state.
        if (!mSettings.IsOpen())
        {
            mButtonClosed.SetActive(false);
            mButtonOpened.SetActive(true);
            mSettings.Open();
        }
        else
        {
            mButtonClosed.SetActive(true);
            mButtonOpened.SetActive(false);
            mSettings.Close();
        }
    }

    /// <summary>
    /// Close settings page
    /// </summary>
    public void CloseSettings()
    {
        mSettings.Close();
    }  
}
