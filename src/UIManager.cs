using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows one screen at a time, the popovers stacked over it and the popup over everything. Boots
/// the app: the saved settings, then the login screen.
/// </summary>
public class UIManager : MonoBehaviour
{
	private const float SLIDE_TIME = 0.3f;

	// Panels, indexed by their type
	public Manager[] mScreens = new Manager[(int)EScreenType.COUNT];
	public Manager[] mPopovers = new Manager[(int)EPopoverScreenType.LOADING + 1];
	public OneButtonPopupManager[] mPopups = new OneButtonPopupManager[(int)EPopupScreenType.ONE_BUTTON + 1];
	
	// Shown until the first screen is loaded
	public GameObject mLoadingScreen;
	
	// Private Utility
	private static UIManager mInstance = null;
	private EScreenType mCurrentScreen = EScreenType.NONE;
	private List<EPopoverScreenType> mOpenPopovers = new List<EPopoverScreenType>();
	private float mDisplayWidth;
	private float mDisplayHeight;

	void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this;
		}
		else
		{
			Debug.LogError("There is already another instance of the UIManager in the scene");
		}
	}
	
	void Start()
	{
		SaveManager.Init();
		mLoadingScreen.SetActive(false);
		Load(EScreenType.LOGIN, ETransitionType.NONE);
	}
	
	public static UIManager Instance
	{
		get
		{
			return mInstance;
		}
	}
	
	public EScreenType CurrentScreen
	{
		get
		{
			return mCurrentScreen;
		}
	}
	
	/// <summary>
	/// The open popovers, the top one last.
	/// </summary>
	public List<EPopoverScreenType> OpenPopovers
	{
		get
		{
			return mOpenPopovers;
		}
	}
	
	public void SetDisplaySize(float aWidth, float aHeight)
	{
		mDisplayWidth = aWidth;
		mDisplayHeight = aHeight;
	}
	
	/// <summary>
	/// Goes forward to a screen; a horizontal transition slides it in from the right.
	/// </summary>
	public void Load(EScreenType aScreen, ETransitionType aTransition)
	{
		Show(aScreen, aTransition, 1f);
	}
	
	/// <summary>
	/// Goes back to a screen, sliding it in from the left.
	/// </summary>
	public void Back(EScreenType aScreen)
	{
		Show(aScreen, ETransitionType.HORIZONTAL, -1f);
	}
	
	/// <summary>
	/// Opens a popover on top of the open ones; with aKeepOpen false the others are closed first.
	/// </summary>
	public void ShowPopover(EPopoverScreenType aPopover, bool aKeepOpen)
	{
		if (!aKeepOpen)
		{
			CloseAllPopovers();
		}
		
		mOpenPopovers.Remove(aPopover);
		mOpenPopovers.Add(aPopover);
		mPopovers[(int)aPopover].gameObject.SetActive(true);
	}
	
	public void CloseCurrentPopover()
	{
		if (mOpenPopovers.Count == 0)
		{
			return;
		}
		
		EPopoverScreenType popover = mOpenPopovers[mOpenPopovers.Count - 1];
		mOpenPopovers.RemoveAt(mOpenPopovers.Count - 1);
		mPopovers[(int)popover].gameObject.SetActive(false);
	}
	
	public void ShowPopup(string aTitle, string aMessage, string aButton, EventHandlerFunction aCallback)
	{
		mPopups[(int)EPopupScreenType.ONE_BUTTON].Show(aTitle, aMessage, aButton, aCallback);
	}
	
	private void CloseAllPopovers()
	{
		while (mOpenPopovers.Count > 0)
		{
			CloseCurrentPopover();
		}
	}
	
	private void Show(EScreenType aScreen, ETransitionType aTransition, float aSide)
	{
		CloseAllPopovers();
		
		if (mCurrentScreen != EScreenType.NONE)
		{
			Manager current = mScreens[(int)mCurrentScreen];
			current.OnPanelDisappear();
			current.gameObject.SetActive(false);
		}
		
		mCurrentScreen = aScreen;
		Manager screen = mScreens[(int)aScreen];
		screen.gameObject.SetActive(true);
		screen.OnPanelAppear();
		
		if (aTransition == ETransitionType.HORIZONTAL)
		{
			StartCoroutine(Slide(screen.transform, aSide * mDisplayWidth));
		}
	}
	
	/// <summary>
	/// Moves the screen from aStartX to its place over SLIDE_TIME seconds.
	/// </summary>
	private IEnumerator Slide(Transform aScreen, float aStartX)
	{
		float elapsed = 0f;
		
		while (elapsed < SLIDE_TIME)
		{
			aScreen.localPosition = new Vector3(aStartX * (1f - elapsed / SLIDE_TIME), 0f);
			yield return null;
			elapsed += Time.deltaTime;
		}
		
		aScreen.localPosition = new Vector3(0f, 0f);
	}
}
