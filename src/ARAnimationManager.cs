/*
 * Slides a character message panel in and out sideways with a TweenPosition. OnEnable pins the
 * widget's anchors and takes its resulting position as the tween's start, with the end X_OFFSET
 * units to the right. Open sets a character sprite and a random localized sentence, then plays the
 * tween forward. Close plays it back. Disabling the object always requests a close.
 */
using UnityEngine;

public class ARAnimationManager : Manager
{
	private const int X_OFFSET = 613;
	private const int NUM_SENTENCES = 20;
	
	// Labels
	public UILabel mLblMessage;
	
	// Sprites
	public UISprite mSpriteCharacter;
	
	// Characters
	public string[] mTextureName;
	
	// Private Utility
	UIWidget mWidget;
	TweenPosition mTweenPosition;
	
	/// <summary>
	/// Set true by Open and false by Close and OnEnable, so it records the last request, not
	/// whether the tween has finished.
	/// </summary>
	bool mIsOpen;

	void Awake()
	{
		mWidget = GetComponent<UIWidget>();
		mTweenPosition = GetComponent<TweenPosition>();
	}
	
	public override void OnEnable() 
	{
		base.OnEnable();
		
		mIsOpen = false;
		
		mWidget.leftAnchor.absolute = -572;
		mWidget.rightAnchor.absolute = -43;
		mWidget.bottomAnchor.absolute = 35;
		mWidget.topAnchor.absolute = 999;
		
		// Anchors are reset and updated before localPosition is read, so the captured start
		// reflects the absolute offsets just set.
		mWidget.ResetAnchors();
		mWidget.UpdateAnchors();
		
		mTweenPosition.from = mWidget.transform.localPosition;
		// The two-argument Vector3 sets z to 0. For example, a start x of -300 gives an end x of
		// 313.
		mTweenPosition.to = new Vector3(mTweenPosition.from.x + X_OFFSET, mTweenPosition.from.y);
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		
		Close();
	}
	
	public override void UpdateStrings()
	{
	}
	
	public bool IsOpen()
	{
		return mIsOpen;
	}
	
	public void Open(ECharacterType aCharacterType)
	{
		mIsOpen = true;
		
		if (aCharacterType == ECharacterType.ALL) 
		{
			// Picks one of the four characters, which index into mTextureName.
			aCharacterType = (ECharacterType)Random.Range(0, 4);
		}
		
		int index = (int)aCharacterType;
		// mTextureName needs an entry at each character's enum value, or this index throws.
		mSpriteCharacter.spriteName = mTextureName[index];
		
		switch (aCharacterType) 
		{
		case ECharacterType.TALTATOR:
			// Random.Range with ints excludes the upper bound, giving 0 to 19, formatted as two
			// digits, e.g. 7 becomes "str_ar_animation_taltator_07".
			mLblMessage.text = LocalizationManager.GetString("str_ar_animation_taltator_" + Random.Range(0, NUM_SENTENCES).ToString("d2"));
			break;
		case ECharacterType.CARGO:
			mLblMessage.text = LocalizationManager.GetString("str_ar_animation_cargo_" + Random.Range(0, NUM_SENTENCES).ToString("d2"));
			break;
		case ECharacterType.ROGER:
			mLblMessage.text = LocalizationManager.GetString("str_ar_animation_roger_" + Random.Range(0, NUM_SENTENCES).ToString("d2"));
			break;
		case ECharacterType.ROSIE:
			mLblMessage.text = LocalizationManager.GetString("str_ar_animation_rosie_" + Random.Range(0, NUM_SENTENCES).ToString("d2"));
			break;
		}
		
		// Both ends take the widget's current y, so the tween moves only along x.
		mTweenPosition.from.y = mWidget.transform.localPosition.y;
		mTweenPosition.to.y = mWidget.transform.localPosition.y;
		
		mTweenPosition.PlayForward();
	}
	
	public void Close()
	{
		mIsOpen = false;
		
		mTweenPosition.from.y = mWidget.transform.localPosition.y;
		mTweenPosition.to.y = mWidget.transform.localPosition.y;
		
		// PlayReverse runs the tween back toward from, the anchored start position.
		mTweenPosition.PlayReverse();
	}
}
