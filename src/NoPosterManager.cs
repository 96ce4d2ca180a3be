using UnityEngine;

/// <summary>
/// Links page for users without a poster; each label text comes from the localized strings.
/// </summary>
public class NoPosterManager : Manager 
{
    public UILabel taltatorURL;
    public UILabel rosieURL;
    public UILabel rogerURL;
    public UILabel cargoURL;
    public UILabel taltatorWorldURL;

    /// <summary>
    /// Update strings on language changed
    /// </summary>
    public override void UpdateStrings()
    {        
        taltatorURL.text = LocalizationManager.GetString(EString.taltatorURL);
        rosieURL.text = LocalizationManager.GetString(EString.rosieURL);
        rogerURL.text = LocalizationManager.GetString(EString.rogerURL);
        cargoURL.text = LocalizationManager.GetString(EString.cargoURL);
        taltatorWorldURL.text = LocalizationManager.GetString(EString.taltatorWorldURL);
    }

    /// <summary>
    /// On Back Click callback (Called from Anchors on Buttons)
    /// </summary>
    public void OnBtnBackClick()
    {
        // Back always returns to the main menu.
        UIManager.Instance.Back(EScreenType.MAIN);
    }
}
