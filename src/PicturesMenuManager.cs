using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lists the user's pictures, one texture each, fetched from the server the first time the screen
/// appears after login.
/// </summary>
public class PicturesMenuManager : Manager
{
	// Labels
	public UILabel mLblBack;
	public UILabel mLblTitle;
	public UILabel mLblNoPictures;
	
	// Parent of the pictures
	public GameObject mGrid;
	
	/// <summary>
	/// LoginMenuManager destroys these and clears the flag, so the next user's pictures are listed.
	/// </summary>
	public List<UITexture> Pictures = new List<UITexture>();
	public bool PicturesPopulated;
	
	public void OnBtnBackClick()
	{
		UIManager.Instance.Back(EScreenType.MAIN);
	}
	
	public override void UpdateStrings()
	{
		mLblBack.text = LocalizationManager.GetString(EString.str_back);
		mLblTitle.text = LocalizationManager.GetString(EString.str_main_menu_pictures);
		mLblNoPictures.text = LocalizationManager.GetString(EString.str_pictures_menu_no_pictures);
	}
	
	public override void OnPanelAppear()
	{
		if (!PicturesPopulated)
		{
			PicturesPopulated = true;
			
			foreach (PictureData picture in UserManager.Instance.UserData.Pictures)
			{
				GameObject entry = new GameObject(picture.Name);
				entry.transform.parent = mGrid.transform;
				UITexture texture = entry.AddComponent<UITexture>();
				Pictures.Add(texture);
				StartCoroutine(LoadPicture(texture, picture.ServingUrl));
			}
		}
		
		mLblNoPictures.gameObject.SetActive(Pictures.Count == 0);
	}
	
	private IEnumerator LoadPicture(UITexture aTexture, string aUrl)
	{
		HTTP.Request query = new HTTP.Request("GET", aUrl);
		
		yield return query.Send();
		
		if (query.exception != null)
		{
			Debug.LogError(query.exception.Message);
		}
		else if (query.response.status == 200)
		{
			Texture2D image = new Texture2D(2, 2);
			if (image.LoadImage(query.response.Bytes))
			{
				aTexture.mainTexture = image;
			}
		}
	}
}
