/*
 * Drives the app from text commands instead of touches. Main builds the scene, passing whether
 * debug was asked for, then echoes and runs each input line through Run until quit or the end of
 * input. Run hands the words to Execute, which finds its target by reflection over the visible
 * panels that Panels lists top-most first, so a lower panel is reached only when no panel above it
 * has a match. Commands that act return null and are followed by a capped run of frames, while
 * refusals return their reason and run nothing. Every answer ends with View, which prints the same
 * panels bottom first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then stands in for the touch screen. Each command is followed by
/// frames until nothing is pending (CAP_SECONDS at the most) and a print of what is visible.
/// </summary>
public static class AppConsole
{
	private const float CAP_SECONDS = 3f;

	private const string HELP = "commands: click NAME | type FIELD TEXT | toggle NAME | poster CHARACTER | lost | wait SECONDS | quit";

	public static void Main(string[] aArgs)
	{
		// The flag is true only when an argument is exactly --debug or the variable is exactly 1;
		// a value such as true leaves it false.
		Scene.Build(Array.IndexOf(aArgs, "--debug") >= 0 || Environment.GetEnvironmentVariable("SHOW_DEBUG") == "1");
		Engine.RunFrames(CAP_SECONDS);
		Console.WriteLine(View());

		string line;
		// The loop ends at the end of input, where ReadLine gives null, or at a line that is quit
		// once trimmed, so quit never reaches Run; the echo lets a transcript show which command
		// each view follows.
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			Console.WriteLine("> " + line);
			Console.WriteLine(Run(line));
		}
	}

	/// <summary>
	/// Carries out one command, runs the frames it starts and gives what is then visible.
	/// </summary>
	public static string Run(string aCommand)
	{
		// The line splits into at most three parts: the command, its first argument and the rest
		// of the line, so type City New York puts New York into the field. Runs of spaces give no
		// empty parts, and a blank line gives no words and only the view.
		string[] words = aCommand.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		string answer = words.Length == 0 ? string.Empty : Execute(words);
		// Only null from Execute means something was done, so only then do the capped frames run;
		// a reason, or the empty string from wait, is printed as it is, ahead of the view.
		if (answer == null)
		{
			Engine.RunFrames(CAP_SECONDS);
			answer = string.Empty;
		}
		return answer + View();
	}

	/// <summary>
	/// Null when the command was carried out, else why not.
	/// </summary>
	private static string Execute(string[] aWords)
	{
		// A missing argument becomes the empty string, so click alone looks for OnBtnClick.
		string argument = aWords.Length > 1 ? aWords[1] : string.Empty;
		switch (aWords[0])
		{
		case "click":
			foreach (Manager panel in Panels())
			{
				// GetMethod with Type.EmptyTypes matches only public methods without parameters,
				// and the name is case-sensitive: click Login calls OnBtnLoginClick. A panel whose
				// button object is off is passed over, so a lower panel with the same button can
				// still take the click.
				MethodInfo button = panel.GetType().GetMethod("OnBtn" + argument + "Click", Type.EmptyTypes);
				if (button != null && IsShown(panel, button.Name))
				{
					button.Invoke(panel, null);
					return null;
				}
			}
			return "no button " + argument + "\n";
		case "type":
			UIInput input = Find<UIInput>("mInput" + argument);
			if (input == null)
			{
				return "no field " + argument + "\n";
			}
			// Clearing first means the final assignment always moves from empty text to the new
			// text, even when the field already held the same words.
			input.value = string.Empty;
			input.value = aWords.Length > 2 ? aWords[2] : string.Empty;
			return null;
		case "toggle":
			foreach (Manager panel in Panels())
			{
				// Only the first visible panel with a public field mToggleNAME is used, and every
				// UIToggle field of that panel is treated as one group.
				FieldInfo field = panel.GetType().GetField("mToggle" + argument);
				if (field != null)
				{
					// The others of the group go off first, as the group does before the new one is on.
					foreach (FieldInfo other in panel.GetType().GetFields())
					{
						if (other.FieldType == typeof(UIToggle) && other != field)
						{
							((UIToggle)other.GetValue(panel)).value = false;
						}
					}
					((UIToggle)field.GetValue(panel)).value = true;
					return null;
				}
			}
			return "no toggle " + argument + "\n";
		case "poster":
		case "lost":
			// The AR screen is fetched whichever screen is current, and activeInHierarchy then
			// decides whether the command may act.
			ARMenuManager ar = (ARMenuManager)UIManager.Instance.mScreens[(int)EScreenType.AR];
			ECharacterType character;
			if (!ar.gameObject.activeInHierarchy)
			{
				return "the AR camera is off\n";
			}
			if (aWords[0] == "lost")
			{
				ar.StopARAnimation();
			}
			else if (Enum.TryParse(argument.ToUpperInvariant(), out character))
			{
				// This is reached when the upper-cased argument parses as a character, so poster
				// roger works; poster with no name fails to parse and gets the list below.
				ar.StartARAnimation(character);
			}
			else
			{
				return "characters: ALL, TALTATOR, CARGO, ROGER, ROSIE\n";
			}
			return null;
		case "wait":
			float seconds;
			// Parsing uses the invariant culture, so wait 0.5 parses even when the process runs
			// under a locale with a decimal comma.
			if (!float.TryParse(argument, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
			{
				return "wait SECONDS\n";
			}
			// The empty string returned next, rather than null, keeps Run from adding a capped run
			// after these frames.
			Engine.RunFrames(seconds, false);
			return string.Empty;
		default:
			return HELP + "\n";
		}
	}

	/// <summary>
	/// The visible panels, the top-most first: the popup, the popovers, then the screen's own.
	/// </summary>
	private static List<Manager> Panels()
	{
		UIManager uiManager = UIManager.Instance;
		List<Manager> panels = new List<Manager>();
		// Only the one-button popup is looked at, and by activeSelf, so the state of its parents
		// does not count.
		Manager popup = uiManager.mPopups[(int)EPopupScreenType.ONE_BUTTON];
		if (popup.gameObject.activeSelf)
		{
			panels.Add(popup);
		}
		// Popovers are read from the last opened back to the first, because the last opened is on
		// top.
		for (int i = uiManager.OpenPopovers.Count - 1; i >= 0; i--)
		{
			panels.Add(uiManager.mPopovers[(int)uiManager.OpenPopovers[i]]);
		}
		if (uiManager.CurrentScreen != EScreenType.NONE)
		{
			// Collect lists a parent before its children, and reversing puts the deepest and last
			// children first. For example, a screen MAIN holding Settings gives Settings, then
			// MAIN.
			List<Manager> screen = new List<Manager>();
			Collect(uiManager.mScreens[(int)uiManager.CurrentScreen].transform, screen);
			screen.Reverse();
			panels.AddRange(screen);
		}
		return panels;
	}

	/// <summary>
	/// Adds, depth first, every Manager on aParent and below that is active in the hierarchy. It
	/// still walks into inactive objects, but their children are never active in the hierarchy and
	/// so are never added.
	/// </summary>
	private static void Collect(Transform aParent, List<Manager> aPanels)
	{
		Manager manager = aParent.gameObject.GetComponent<Manager>();
		if (manager != null && aParent.gameObject.activeInHierarchy)
		{
			aPanels.Add(manager);
		}
		for (int i = 0; i < aParent.childCount; i++)
		{
			Collect(aParent.GetChild(i), aPanels);
		}
	}

	/// <summary>
	/// The field must be public and declared with exactly type T; the first panel in top-most order
	/// that has one gives its value, and null comes back when no panel has it.
	/// </summary>
	private static T Find<T>(string aField) where T : class
	{
		foreach (Manager panel in Panels())
		{
			FieldInfo field = panel.GetType().GetField(aField);
			if (field != null && field.FieldType == typeof(T))
			{
				return (T)field.GetValue(panel);
			}
		}
		return null;
	}

	/// <summary>
	/// A button is hidden when the panel has an object mBtnNAME for it that is off.
	/// </summary>
	private static bool IsShown(Manager aPanel, string aMethod)
	{
		// OnBtnNAMEClick without its five-letter prefix and five-letter suffix gives NAME. For
		// example, OnBtnLoginClick has length 15, so Substring(5, 5) gives Login and the field
		// mBtnLogin. A field that exists must hold a GameObject.
		FieldInfo field = aPanel.GetType().GetField("mBtn" + aMethod.Substring(5, aMethod.Length - 10));
		return field == null || ((GameObject)field.GetValue(aPanel)).activeSelf;
	}

	/// <summary>
	/// Each visible panel, bottom first, with its visible labels, inputs, sprites, toggles,
	/// objects, pictures and buttons.
	/// </summary>
	public static string View()
	{
		StringBuilder view = new StringBuilder();
		List<Manager> panels = Panels();
		// The list is reversed so the printout reads from the bottom panel up, with the top one
		// printed last.
		panels.Reverse();
		foreach (Manager panel in panels)
		{
			view.AppendLine("== " + panel.gameObject.name + " (" + panel.GetType().Name + ")");
			foreach (FieldInfo field in panel.GetType().GetFields())
			{
				object value = field.GetValue(panel);
				// A GameObject field is described through its UIButton when it has one, and is
				// otherwise listed by name only. Any other Component is described itself. Strings,
				// numbers and null give no item and are skipped.
				GameObject asObject = value as GameObject;
				Component widget = asObject != null ? asObject.GetComponent<UIButton>() : value as Component;
				GameObject item = widget != null ? widget.gameObject : asObject;
				// Every picture of a list is printed, whether or not it is active.
				if (value is List<UITexture>)
				{
					foreach (UITexture picture in (List<UITexture>)value)
					{
						view.AppendLine("  picture " + picture.gameObject.name + ": " + Describe(picture));
					}
				}
				else if (item != null && item.activeInHierarchy && !(value is Manager))
				{
					// Fields that hold another Manager are left out by the test above, since each
					// panel prints under its own heading.
					view.AppendLine("  " + field.Name + (widget != null ? ": " + Describe(widget) : string.Empty));
				}
			}
			// Only panels that slide report their x, which shows how far a tween has moved them,
			// for example position x 305.5.
			if (panel.GetComponent<TweenPosition>() != null)
			{
				view.AppendLine("  position x " + panel.transform.localPosition.x);
			}
			StringBuilder buttons = new StringBuilder();
			// GetMethods also returns inherited public methods, and the same shown test that click
			// uses decides what is listed, so the buttons printed are the ones click can reach in
			// this panel.
			foreach (MethodInfo method in panel.GetType().GetMethods())
			{
				if (method.Name.StartsWith("OnBtn") && method.Name.EndsWith("Click") && IsShown(panel, method.Name))
				{
					buttons.Append(" [" + method.Name.Substring(5, method.Name.Length - 10) + "]");
				}
			}
			view.AppendLine("  buttons:" + buttons);
		}
		return view.ToString();
	}

	private static string Describe(Component aWidget)
	{
		// The first matching type wins, and a type not listed here gives its class name.
		if (aWidget is UILabel)
		{
			return ((UILabel)aWidget).text;
		}
		if (aWidget is UIInput)
		{
			return "[" + ((UIInput)aWidget).value + "]";
		}
		if (aWidget is UISprite)
		{
			return "sprite " + ((UISprite)aWidget).spriteName;
		}
		if (aWidget is UIToggle)
		{
			return ((UIToggle)aWidget).value ? "(x)" : "( )";
		}
		if (aWidget is UIButton)
		{
			return "sprite " + ((UIButton)aWidget).normalSprite;
		}
		if (aWidget is UITexture)
		{
			Texture2D texture = ((UITexture)aWidget).mainTexture;
			// A missing texture tests false, so a picture whose image has not arrived reads
			// loading.
			return texture ? "image " + texture.width + "x" + texture.height : "loading";
		}
		return aWidget.GetType().Name;
	}
}
