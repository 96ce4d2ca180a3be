/*
 * Debug screen that sends test posts through SocialManager. Facebook and Twitter get an empty
 * string, Instagram gets a small generated white image, and Back returns to the debug hub.
 */
using UnityEngine;

public class DebugSocialMenuManager : Manager
{
    public UILabel mLblBack;
    public UILabel mLblTitle;

    /// <summary>
    /// On back clicked
    /// </summary>
    public void OnBtnBackClick()
    {
        UIManager.Instance.Back(EScreenType.DEBUG);
    }

    /// <summary>
    /// On facebook clicked
    /// </summary>
    public void OnBtnFacebookClick()
    {
        FacebookPost();
    }

    /// <summary>
    /// On twitter clicked
    /// </summary>
    public void OnBtnTwitterClick()
    {
        TwitterPost();
    }

    /// <summary>
    /// On instagram clicked
    /// </summary>
    public void OnBtnInstagramClick()
    {
        InstagramPost();
    }

    public override void UpdateStrings()
    {
        mLblBack.text = LocalizationManager.GetString(EString.str_back);
        mLblTitle.text = LocalizationManager.GetString(EString.str_debug_social_menu_title);        
    }

    #region Private Methods

    /// <summary>
    /// Instagram post
    /// </summary>
    private void InstagramPost()
    {
        // A 10 by 10 texture gives 100 pixels, and the loops below set each of them to white.
        Texture2D texture = new Texture2D(10, 10);
        for (int y = 0; y < texture.height; ++y)
        {
            for (int x = 0; x < texture.width; ++x)
            {
                texture.SetPixel(x, y, Color.white);
            }
        }
        // Apply pushes the SetPixel changes into the texture before it is handed to
        // Instagram_Post; without it the white pixels would not be uploaded.
        texture.Apply();
        SocialManager.Instance.Instagram_Post(texture, null);
        // The texture is created on each click and destroyed right after the post call, so
        // repeated clicks do not pile up textures.
        Destroy(texture);
    }

    /// <summary>
    /// Facebook post
    /// </summary>
    private void FacebookPost()
    {
        SocialManager.Instance.Facebook_Post(string.Empty, null);
    }

    /// <summary>
    /// Twitter post
    /// </summary>
    private void TwitterPost()
    {
        SocialManager.Instance.Twitter_Post(string.Empty, null);
    }

    #endregion
}
