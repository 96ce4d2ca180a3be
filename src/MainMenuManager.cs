using UnityEngine;

public class MainMenuManager : Manager
{
    /// <summary>
    /// Height over width; above 1.67, for example 2560 / 1440 = 1.78, the cargo sprite is hidden.
    /// </summary>
    private const float MAX_RATIO = 1.67f;	// height / width

    public UILabel mLblStart;
    public UILabel mLblAR;
    public UILabel mLblPictures;
    public UILabel mLblApplications;
	public UISprite mSpriteCargo;
    public UILabel mLblCopyright;

	public Manager mTaltatorNews;

    public UILabel mLblNoPoster;

    public override void OnEnable()
    {
		base.OnEnable();

        // On tall screens, hide the cargo background
        float ratio = (float)Screen.height / (float)Screen.width;
        // The sprite is only ever hidden here, never shown again by this code.
        if (ratio > MAX_RATIO)
        {
            mSpriteCargo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// On Btn AR Click callback (Called from Anchors on Buttons)
    /// </summary>
    public void OnBtnARClick()
    {        
        UIManager.Instance.Load(EScreenType.AR, ETransitionType.HORIZONTAL);
    }
    
    /// <summary>
    /// On Btn Pictures Click callback (Called from Anchors on Buttons)
    /// </summary>
    public void OnBtnPicturesClick()
    { 
        UIManager.Instance.Load(EScreenType.PICTURES, ETransitionType.HORIZONTAL);
    }

    /// <summary>
    /// On Btn No Poster Click callback (Called from Anchors on Buttons)
    /// </summary>
    public void OnBtnNoPosterClick()
    { 
        UIManager.Instance.Load(EScreenType.NO_POSTER, ETransitionType.HORIZONTAL);
    }

    public override void UpdateStrings()
    {
        mLblStart.text = LocalizationManager.GetString(EString.str_main_menu_start);
        mLblAR.text = LocalizationManager.GetString(EString.str_main_menu_ar);
        mLblPictures.text = LocalizationManager.GetString(EString.str_main_menu_pictures);
        mLblApplications.text = LocalizationManager.GetString(EString.str_main_menu_applications);        
        mLblCopyright.text = LocalizationManager.GetString(EString.str_copyright);
        mLblNoPoster.text = LocalizationManager.GetString(EString.noPoster);

		// The news panel updates its own labels, so it is refreshed with this menu.
		mTaltatorNews.UpdateStrings();
    }
}
