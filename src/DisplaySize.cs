/*
 * Converts the screen's pixel size into the UIRoot's virtual units during Awake, then hands that
 * size to UIManager in Start, so Width and Height are already set by then.
 */
using UnityEngine;

public class DisplaySize : MonoBehaviour {

	protected UIRoot mRoot;
	
	// width and height of screen
	protected float mWidth;
	protected float mHeight;
	
	static protected DisplaySize mInstance = null;

	void Awake()
	{
		mInstance = this;
		mRoot = gameObject.GetComponent<UIRoot>();
		CalculateSize();
	}

	// Use this for initialization
	void Start () {
		UIManager.Instance.SetDisplaySize(mWidth, mHeight);

	}
	
	static public DisplaySize Instance
	{
		get
		{
			return mInstance;
		}
	}

	public float Width
	{
		get
		{	
			return mWidth;
		}
	}
	
	public float Height
	{
		get
		{	
			return mHeight;
		}
	}
	
	Vector2 CalculateSize()
	{
		// For example, activeHeight 720 on a 1080-pixel-high screen gives a ratio of about 0.667,
		// so a 1920-pixel width becomes 1280.
		float ratio = (float)mRoot.activeHeight / Screen.height;	
		
		mWidth = Mathf.Ceil(Screen.width * ratio);
		mHeight = Mathf.Ceil(Screen.height * ratio);
		
		return new Vector2(mWidth, mHeight);
	}


}
