/*
 * Posts text and images to Facebook, Twitter and Instagram through the plugin's share utilities
 * and reports the results in popups. The first instance becomes the static Instance during Awake
 * and registers listeners with each service; later instances only log an error. Every result
 * handler closes the current popover, and all but an Instagram cancellation then show a popup.
 */
using UnityEngine;

public class SocialManager : MonoBehaviour
{
	#region Variables
	static SocialManager mInstance = null;
	#endregion

	#region Init
	void Awake()
	{
		// A second instance is not destroyed, but it runs none of the Init methods, and Instance
		// keeps pointing at the first.
		if (mInstance == null)
		{
			mInstance = this;
			
			FacebookInit();
			TwitterInit();
			InstagramInit();
		}
		else
			Debug.LogError("There is already another instance of the SocialManager in the scene");
	}
	#endregion
	
	#region Getters
	public static SocialManager Instance
	{
		get
		{
			return mInstance;
		}
	}
	#endregion

	#region Facebook
	void FacebookInit()
	{
		Debug.Log("Social - Facebook init");
		
        // Listeners are registered before Init is called, so they are in place for any event Init
        // raises.
        SA_Singleton<SPFacebook>.instance.addEventListener("facebook_inited", OnFacebookInit);
        SA_Singleton<SPFacebook>.instance.addEventListener("authentication_succeeded", OnFacebookAuthorization);
		SA_Singleton<SPFacebook>.instance.addEventListener("post_succeeded", OnFacebookPostSuccess);
		SA_Singleton<SPFacebook>.instance.addEventListener("post_failed", OnFacebookPostFail);
		
	    SA_Singleton<SPFacebook>.instance.Init();
	}
	
	/// <summary>
	/// A null texture shares the message alone; otherwise the image goes with it.
	/// </summary>
	public void Facebook_Post(string aMessage, Texture2D aTexture = null)
	{
		if (aTexture != null) 
		{
			SPShareUtility.FacebookShare(aMessage, aTexture);
		}
		else 
		{
			SPShareUtility.FacebookShare(aMessage);
		}
	}
	
	void OnFacebookInit()
	{
		Debug.Log("Social - On Facebook init!");
		
		// A session already logged in at init goes through the same handler as a fresh
		// authentication.
		if (SA_Singleton<SPFacebook>.instance.IsLoggedIn)
		{
			OnFacebookAuthorization();
		}
	}
	
	void OnFacebookAuthorization()
	{
		Debug.Log("Social - On Facebook authorization!");
	}
	
	/// <summary>
	/// The event argument is not read, and the popup texts are fixed for each service.
	/// </summary>
	void OnFacebookPostSuccess(CEvent aCEvent)
	{
		Debug.Log("Social - Facebook post successful!");
		UIManager.Instance.CloseCurrentPopover();
		UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_social_post_success), LocalizationManager.GetString(EString.str_social_post_success_facebook), LocalizationManager.GetString(EString.str_ok), null);
	}
	
	void OnFacebookPostFail(CEvent aCEvent)
	{
		Debug.Log("Social - Facebook post fail!:");
		UIManager.Instance.CloseCurrentPopover();
		UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_social_post_fail), LocalizationManager.GetString(EString.str_social_post_fail_facebook), LocalizationManager.GetString(EString.str_ok), null);
	}
	#endregion
	
	#region Twitter
	void TwitterInit()
	{
		Debug.Log("Social - Twitter init");
		
	    SPTwitter.instance.addEventListener("twitter_inited", OnTwitterInit);
	    SPTwitter.instance.addEventListener("authentication_succeeded", OnTwitterAuthorization);
		SPTwitter.instance.addEventListener("post_succeeded", OnTwitterPostSuccess);
		SPTwitter.instance.addEventListener("post_failed", OnTwitterPostFail);
		
	    SPTwitter.instance.Init();
	}
	
	public void Twitter_Post(string aMessage, Texture2D aTexture = null)
	{
		if (aTexture != null) 
		{
			SPShareUtility.TwitterShare(aMessage, aTexture);
		}
		else 
		{
			SPShareUtility.TwitterShare(aMessage);
		}
	}
	
	void OnTwitterInit()
	{
		Debug.Log("Social - On Twitter init!");
		
		if (SPTwitter.instance.IsAuthed)
		{
			OnTwitterAuthorization();
		}
	}
	
	void OnTwitterAuthorization()
	{
		Debug.Log("Social - On Twitter authorization!");
	}
	
	void OnTwitterPostSuccess(CEvent aCEvent)
	{
		Debug.Log("Social - Twitter post successful!");
		UIManager.Instance.CloseCurrentPopover();
		UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_social_post_success), LocalizationManager.GetString(EString.str_social_post_success_twitter), LocalizationManager.GetString(EString.str_ok), null);
	}
	
	void OnTwitterPostFail(CEvent aCEvent)
	{
		Debug.Log("Social - Twitter post fail!:");
		UIManager.Instance.CloseCurrentPopover();
		UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_social_post_fail), LocalizationManager.GetString(EString.str_social_post_fail_twitter), LocalizationManager.GetString(EString.str_ok), null);
	}
	#endregion
	
	#region Instagram
	void InstagramInit()
	{
		Debug.Log("Social - Instagram init");
		
		// Instagram has no Init call; only the post result listeners are registered.
		SPInstagram.addEventListener("post_succeeded", OnInstagramPostSuccess);
		SPInstagram.addEventListener("post_failed", OnInstagramPostFail);
	}
	
	public void Instagram_Post(Texture2D aTexture, string aMessage = null)
	{
		// A null message shares the image alone.
		if (aMessage != null) 
		{
			SPInstagram.Share(aTexture, aMessage);
		}
		else 
		{
			SPInstagram.Share(aTexture);
		}
	}
	
	void OnInstagramPostSuccess()
	{
		Debug.Log("Social - Instagram post successful!");
		UIManager.Instance.CloseCurrentPopover();
		UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_social_post_success), LocalizationManager.GetString(EString.str_social_post_success_instagram), LocalizationManager.GetString(EString.str_ok), null);
	}
	
	void OnInstagramPostFail(CEvent aCEvent)
	{
		UIManager.Instance.CloseCurrentPopover();
		// The event data is unboxed as int before the cast to InstaErrorCode.
		InstaErrorCode aCode = (InstaErrorCode)(int)aCEvent.data;
		Debug.Log("Social - Instagram post fail!: " + aCode.ToString());
		
		if (aCode == InstaErrorCode.NO_APPLICATION_INSTALLED) 
		{
			UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_social_post_fail), LocalizationManager.GetString(EString.str_social_post_fail_instagram_install), LocalizationManager.GetString(EString.str_ok), null);
		}
		else if (aCode != InstaErrorCode.USER_CANCELLED) 
		{
			UIManager.Instance.ShowPopup(LocalizationManager.GetString(EString.str_social_post_fail), LocalizationManager.GetString(EString.str_social_post_fail_instagram), LocalizationManager.GetString(EString.str_ok), null);
		}
	}
	#endregion
}
