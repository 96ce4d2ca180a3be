/*
 * Opens a news web page in the current language and localizes its two labels.
 */
using UnityEngine;

public class TaltatorNewsManager : Manager
{
	// Label
	public UILabel mLblNews;
	public UILabel mLblMore;
	
	public void OnBtnNewsClick()
	{
		string url = "https://www.toystore.example/";
		// The base address gets the language short string plus a page name. French uses
		// accueil.aspx, while English and every other language use home.aspx.
		switch (LocalizationManager.CurrentLanguage) 
		{
			case ELanguage.English :
				url += LocalizationManager.CurrentLanguageAsShortString + "/home.aspx";
			break;
		
			case ELanguage.French :
				url += LocalizationManager.CurrentLanguageAsShortString + "/accueil.aspx";
			break;
		
			default :
				url += LocalizationManager.CurrentLanguageAsShortString + "/home.aspx";
			break;
		}
		
		Application.OpenURL(url);
	}
	
	public override void UpdateStrings()
	{
		mLblNews.text = LocalizationManager.GetString(EString.str_main_menu_news);
		mLblMore.text = LocalizationManager.GetString(EString.str_main_menu_more);
	}
}
