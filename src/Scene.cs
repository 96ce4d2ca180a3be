using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What the engine would make from the scene file: the root with the app's managers, every screen
/// and popover with its widgets and references, the popup, the AR content and the loading page.
/// </summary>
public static class Scene
{
	public static GameObject Build(bool aShowDebug)
	{
		GameObject root = new GameObject("UI Root");
		root.SetActive(false);
		root.AddComponent<UIRoot>();
		root.AddComponent<DisplaySize>();
		UIManager uiManager = root.AddComponent<UIManager>();
		root.AddComponent<NetworkManager>();
		root.AddComponent<UserManager>();
		root.AddComponent<MailManager>();
		root.AddComponent<SocialManager>();
		root.AddComponent<DebugManager>().mShowDebug = aShowDebug;
		root.AddComponent<TakeScreenshot>();

		uiManager.mLoadingScreen = Panel<LoadingScreenManager>(root, "Loading").gameObject;
		uiManager.mLoadingScreen.SetActive(true);

		// Screens
		LoginMenuManager login = AddScreen<LoginMenuManager>(uiManager, EScreenType.LOGIN);
		MainMenuManager main = AddScreen<MainMenuManager>(uiManager, EScreenType.MAIN);
		ARMenuManager ar = AddScreen<ARMenuManager>(uiManager, EScreenType.AR);
		login.mPicturesMenuManager = AddScreen<PicturesMenuManager>(uiManager, EScreenType.PICTURES);
		AddScreen<AccountMenuManager>(uiManager, EScreenType.ACCOUNT);
		AddScreen<NoPosterManager>(uiManager, EScreenType.NO_POSTER);
		AddScreen<DebugMenuManager>(uiManager, EScreenType.DEBUG);
		AddScreen<DebugPasswordMenuManager>(uiManager, EScreenType.DEBUG_PASSWORD);
		AddScreen<DebugCreateUserMenuManager>(uiManager, EScreenType.DEBUG_CREATE_USER);
		AddScreen<DebugActivateMenuManager>(uiManager, EScreenType.DEBUG_ACTIVATE_USER);
		AddScreen<DebugSocialMenuManager>(uiManager, EScreenType.DEBUG_SOCIAL);

		// The main menu's header, settings page and panels
		HudManager hud = Panel<HudManager>(main.gameObject, "Hud");
		hud.mManager = main;
		hud.mLogo = new GameObject("mLogo");
		hud.mLogo.transform.parent = hud.transform;
		hud.mLogo.AddComponent<UIButton>();
		hud.mSettings = Panel<SettingsManager>(hud.gameObject, "Settings");
		hud.mSettings.gameObject.SetActive(false);
		main.mTaltatorNews = Panel<TaltatorNewsManager>(main.gameObject, "News");
		Panel<TaltatorApplicationManager>(main.gameObject, "Application").mStrings = new EString[] {
			EString.str_application_storycube_title, EString.str_application_storycube_date, EString.str_application_storycube_description };

		// The character that slides in while a poster is in view
		GameObject animation = new GameObject("ARAnimation");
		animation.transform.parent = ar.transform;
		animation.AddComponent<UIWidget>();
		TweenPosition tween = animation.AddComponent<TweenPosition>();
		tween.duration = 0.5f;
		tween.onFinished.Add(new EventDelegate(ar.OnARAnimationEnd));
		ar.mARAnimationManager = animation.AddComponent<ARAnimationManager>();
		ar.mARAnimationManager.mTextureName = new string[] { "character_taltator", "character_cargo", "character_roger", "character_rosie" };
		ar.mAugmentedReality = CreateARContent(root.transform);

		// Popovers and the popup
		uiManager.mPopovers[(int)EPopoverScreenType.CONNECTION] = Panel<ConnectionPopoverManager>(root, "Connection");
		uiManager.mPopovers[(int)EPopoverScreenType.FORGOT_PASSWORD] = Panel<ForgotPasswordPopoverManager>(root, "ForgotPassword");
		uiManager.mPopovers[(int)EPopoverScreenType.SIGNUP] = Panel<SignupPopoverManager>(root, "Signup");
		uiManager.mPopovers[(int)EPopoverScreenType.LOADING] = Panel<LoadingPopoverManager>(root, "LoadingPopover");
		uiManager.mPopups[(int)EPopupScreenType.ONE_BUTTON] = Panel<OneButtonPopupManager>(root, "Popup");
		foreach (Manager popover in uiManager.mPopovers)
		{
			if (popover != null)
			{
				popover.gameObject.SetActive(false);
				SetField(popover, "mLoginMenuManager", login);
			}
		}
		uiManager.mPopups[(int)EPopupScreenType.ONE_BUTTON].gameObject.SetActive(false);

		Fill(root.transform);
		root.SetActive(true);
		return root;
	}

	/// <summary>
	/// The AR camera's content, off until the AR screen shows it: the movie with its low resolution
	/// switch, and the renderer whose alpha AnimateAlpha drives.
	/// </summary>
	public static GameObject CreateARContent(Transform aParent)
	{
		GameObject content = new GameObject("AugmentedReality");
		content.SetActive(false);
		content.transform.parent = aParent;
		content.AddComponent<MMT.MobileMovieTexture>().Path = "Movies/poster.ogv";
		content.AddComponent<LowResMovieController>();
		content.AddComponent<Renderer>();
		content.AddComponent<AnimateAlpha>();
		return content;
	}

	private static T AddScreen<T>(UIManager aUIManager, EScreenType aScreen) where T : Manager, new()
	{
		T screen = Panel<T>(aUIManager.gameObject, aScreen.ToString());
		screen.gameObject.SetActive(false);
		aUIManager.mScreens[(int)aScreen] = screen;
		return screen;
	}

	private static T Panel<T>(GameObject aParent, string aName) where T : Manager, new()
	{
		GameObject panel = new GameObject(aName);
		panel.transform.parent = aParent.transform;
		return panel.AddComponent<T>();
	}

	private static void SetField(Manager aManager, string aName, object aValue)
	{
		FieldInfo field = aManager.GetType().GetField(aName);
		if (field != null)
		{
			field.SetValue(aManager, aValue);
		}
	}

	/// <summary>
	/// Gives every manager below aParent a child object for each of its empty widget and object
	/// fields, named after the field, and wires the inputs' and toggles' onChange to the manager's
	/// OnInputNAMEChange and On...ValueChanged methods.
	/// </summary>
	private static void Fill(Transform aParent)
	{
		for (int i = 0; i < aParent.childCount; i++)
		{
			Transform child = aParent.GetChild(i);
			Manager manager = child.gameObject.GetComponent<Manager>();
			if (manager != null)
			{
				foreach (FieldInfo field in manager.GetType().GetFields())
				{
					if (field.GetValue(manager) != null || (field.FieldType != typeof(GameObject) && field.FieldType.Assembly != typeof(UIWidget).Assembly))
					{
						continue;
					}
					// A button's label goes on the button, so that it shows and hides with it.
					FieldInfo button = manager.GetType().GetField(field.Name.Replace("mLbl", "mBtn"));
					GameObject widget = new GameObject(field.Name);
					widget.transform.parent = button != null && button != field ? ((GameObject)button.GetValue(manager)).transform : child;
					if (field.FieldType == typeof(GameObject))
					{
						field.SetValue(manager, widget);
						continue;
					}
					object component = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(field.FieldType).Invoke(widget, null);
					field.SetValue(manager, component);
					UIInput input = component as UIInput;
					UIToggle toggle = component as UIToggle;
					if (input != null)
					{
						Wire(input.onChange, manager, "OnInput" + field.Name.Substring("mInput".Length) + "Change");
					}
					if (toggle != null)
					{
						Wire(toggle.onChange, manager, "OnGenderValueChanged");
					}
				}
			}
			Fill(child);
		}
	}

	private static void Wire(System.Collections.Generic.List<EventDelegate> aList, Manager aManager, string aMethod)
	{
		MethodInfo method = aManager.GetType().GetMethod(aMethod);
		if (method != null)
		{
			aList.Add(new EventDelegate((EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), aManager, method)));
		}
	}
}
