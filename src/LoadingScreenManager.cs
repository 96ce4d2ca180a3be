/*
 * Loading screen whose only localized text is its loading label.
 */
using UnityEngine;

public class LoadingScreenManager : Manager
{
    public UILabel mLblLoading;

    public override void UpdateStrings()
    {        
        mLblLoading.text = LocalizationManager.GetString(EString.str_loading);
    }
}
