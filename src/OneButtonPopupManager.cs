using UnityEngine;

/// <summary>
/// Popup with a title, a message and one button; the button closes it, then calls the callback
/// given with the texts, if any.
/// </summary>
public class OneButtonPopupManager : Manager
{
	// Labels
	public UILabel mLblTitle;
	public UILabel mLblMessage;
	public UILabel mLblButton;
	
	// Private Utility
	private EventHandlerFunction mCallback;
	
	public void Show(string aTitle, string aMessage, string aButton, EventHandlerFunction aCallback)
	{
		mLblTitle.text = aTitle;
		mLblMessage.text = aMessage;
		mLblButton.text = aButton;
		mCallback = aCallback;
		gameObject.SetActive(true);
	}
	
	public void OnBtnOkClick()
	{
		gameObject.SetActive(false);
		
		if (mCallback != null)
		{
			mCallback();
		}
	}
	
	/// <summary>
	/// The texts come with each Show.
	/// </summary>
	public override void UpdateStrings()
	{
	}
}
