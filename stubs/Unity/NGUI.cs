// Stand-in for the NGUI interface library: widgets hold their text, value or sprite name, and
// nothing is drawn. Only what the app's scripts and its start call.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback mCallback;

	public EventDelegate(Callback aCallback)
	{
		mCallback = aCallback;
	}

	public static void Execute(List<EventDelegate> aList)
	{
		foreach (EventDelegate each in aList.ToArray())
			each.mCallback();
	}
}

public class UIRoot : MonoBehaviour
{
	public int activeHeight = 1920;
}

public class UIWidget : MonoBehaviour
{
	public class AnchorPoint
	{
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public void ResetAnchors()
	{
		// The anchors always point at the parent, so there is nothing to look up again.
	}

	/// <summary>
	/// Places the widget at the centre of the rectangle its four anchors give, in its parent.
	/// </summary>
	public void UpdateAnchors()
	{
		transform.localPosition = new Vector3((leftAnchor.absolute + rightAnchor.absolute) / 2f, (bottomAnchor.absolute + topAnchor.absolute) / 2f);
	}
}

public class UILabel : UIWidget
{
	public string text;
}

public class UISprite : UIWidget
{
	public string spriteName;

	public void SetDirty()
	{
		// Nothing is drawn, so there is nothing to redraw.
	}
}

public class UITexture : UIWidget
{
	public Texture2D mainTexture;
}

public class UIButton : MonoBehaviour
{
	public string normalSprite;
}

public class UIInput : MonoBehaviour
{
	private string mValue = string.Empty;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>
	/// Setting a different text calls onChange, as typing does.
	/// </summary>
	public string value
	{
		get { return mValue; }
		set
		{
			string text = value ?? string.Empty;
			if (text == mValue)
				return;
			mValue = text;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIToggle : MonoBehaviour
{
	/// <summary>
	/// The toggle whose onChange is running.
	/// </summary>
	public static UIToggle current;

	private bool mValue;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public bool value
	{
		get { return mValue; }
		set
		{
			if (value == mValue)
				return;
			mValue = value;
			UIToggle previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}
}

/// <summary>
/// Moves its object from "from" to "to" over duration seconds (PlayForward) or back (PlayReverse),
/// then calls onFinished.
/// </summary>
public class TweenPosition : MonoBehaviour, IPending
{
	public Vector3 from;
	public Vector3 to;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private float mFactor;
	private int mDirection;

	public bool Pending
	{
		get { return mDirection != 0; }
	}

	public void PlayForward()
	{
		mDirection = 1;
	}

	public void PlayReverse()
	{
		mDirection = -1;
	}

	void Update()
	{
		if (mDirection == 0)
			return;
		mFactor += mDirection * Time.deltaTime / duration;
		bool finished = mFactor <= 0f || mFactor >= 1f;
		mFactor = mFactor < 0f ? 0f : (mFactor > 1f ? 1f : mFactor);
		transform.localPosition = new Vector3(from.x + (to.x - from.x) * mFactor, from.y + (to.y - from.y) * mFactor, from.z + (to.z - from.z) * mFactor);
		if (finished)
		{
			mDirection = 0;
			EventDelegate.Execute(onFinished);
		}
	}
}
