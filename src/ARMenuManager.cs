/*
 * Runs a repeating open-and-close cycle of the animation panel on the augmented reality screen. It
 * also switches mAugmentedReality on and off as the panel appears, disappears or is left.
 */
using UnityEngine;
using System.Collections;

public class ARMenuManager : Manager 
{
	private const float READ_TIME = 5.5f;

	// Labels
	public UILabel mLblBack;
	public UILabel mLblLegend;
	
	// GameObjects
	public GameObject mAugmentedReality;
	
	// Scripts
	public ARAnimationManager mARAnimationManager;
	
	// Private Utility
	private bool mStopped = true;
	private ECharacterType mCharacterType = ECharacterType.NONE;

	public void OnBtnBackClick()
	{
		mAugmentedReality.SetActive(false);
		UIManager.Instance.Back(EScreenType.MAIN);	
	}
	
	public override void UpdateStrings()
	{
		mLblBack.text = LocalizationManager.GetString(EString.str_back);
		mLblLegend.text = LocalizationManager.GetString(EString.str_ar_menu_legend);
	}
	
	public override void OnPanelAppear()
	{
		mAugmentedReality.SetActive(true);
	}
	
	public override void OnPanelDisappear()
	{
		mAugmentedReality.SetActive(false);
	}
	
	public void OnARAnimationEnd()
	{
		if (!mStopped) 
		{
			StartCoroutine(ARAnimationTimer());
		}
	}
	
	/// <summary>
	/// Each call does one step. An open panel is closed after READ_TIME seconds, and a closed one
	/// is opened after a zero wait. The cycle goes on only if OnARAnimationEnd is called again
	/// while mStopped is false.
	/// </summary>
	IEnumerator ARAnimationTimer()
	{
		if (mARAnimationManager.IsOpen()) 
		{
			yield return new WaitForSeconds(READ_TIME);
		}
		else 
		{
			yield return new WaitForSeconds(0f);
		}

		if (mARAnimationManager.IsOpen()) 
		{
			mARAnimationManager.Close();
		}
		else 
		{
			mARAnimationManager.Open(mCharacterType);
		}
	}
	
	/// <summary>
	/// Does nothing while the panel is open, so a running cycle keeps its character.
	/// </summary>
	public void StartARAnimation(ECharacterType aCharacterType)
	{
		if (!mARAnimationManager.IsOpen()) 
		{
			mStopped = false;
			mCharacterType = aCharacterType;
			OnARAnimationEnd();
		}
	}
	
	public void StopARAnimation()
	{
		mStopped = true;
		mARAnimationManager.Close();
	}
}
