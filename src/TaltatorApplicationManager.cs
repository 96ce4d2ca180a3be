/*
 * Shows an entry's title, date and description from mStrings, localized on each UpdateStrings
 * call.
 */
using UnityEngine;

public class TaltatorApplicationManager : Manager
{
	// Label
	public UILabel mLblDate;
	public UILabel mLblTitle;
	public UILabel mLblDescription;
	public UILabel mLblMore;
	
	public EString[] mStrings;
	
	public void OnBtnMoreClick()
	{
	}
	
	public override void UpdateStrings()
	{
		// mStrings needs at least three entries, in the order title, date, description; a shorter
		// array throws here.
		mLblTitle.text = LocalizationManager.GetString(mStrings[0]);
		mLblDate.text = LocalizationManager.GetString(mStrings[1]);
		mLblDescription.text = LocalizationManager.GetString(mStrings[2]);
		mLblMore.text = LocalizationManager.GetString(EString.str_main_menu_more);
	}
}
