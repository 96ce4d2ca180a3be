// Stand-in for the social-sharing plug-in (Facebook, Twitter, Instagram). It posts nothing: a
// share prints what would be posted and dispatches "post_succeeded", or "post_failed" when a test
// has set it to fail.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CEvent
{
	public readonly string name;
	public readonly object data;

	public CEvent(string aName, object aData)
	{
		name = aName;
		data = aData;
	}
}

public class EventDispatcher
{
	private readonly Dictionary<string, List<Delegate>> mListeners = new Dictionary<string, List<Delegate>>();

	public void addEventListener(string aName, EventHandlerFunction aHandler)
	{
		Listeners(aName).Add(aHandler);
	}

	public void addEventListener(string aName, DataEventHandlerFunction aHandler)
	{
		Listeners(aName).Add(aHandler);
	}

	public void dispatch(string aName, object aData = null)
	{
		foreach (Delegate handler in Listeners(aName).ToArray())
		{
			EventHandlerFunction plain = handler as EventHandlerFunction;
			if (plain != null)
				plain();
			else
				((DataEventHandlerFunction)handler)(new CEvent(aName, aData));
		}
	}

	private List<Delegate> Listeners(string aName)
	{
		List<Delegate> list;
		if (!mListeners.TryGetValue(aName, out list))
			mListeners[aName] = list = new List<Delegate>();
		return list;
	}
}

public abstract class SA_Singleton<T> : EventDispatcher where T : SA_Singleton<T>, new()
{
	private static T sInstance;

	public static T instance
	{
		get { return sInstance ?? (sInstance = new T()); }
	}
}

public class SPFacebook : SA_Singleton<SPFacebook>
{
	/// <summary>
	/// This is always false in this stub, unlike the plug-in, where it tells whether a user is
	/// logged in to Facebook; nothing here ever logs in.
	/// </summary>
	public bool IsLoggedIn
	{
		get { return false; }
	}

	public void Init()
	{
		dispatch("facebook_inited");
	}
}

public class SPTwitter : SA_Singleton<SPTwitter>
{
	/// <summary>
	/// This is always false in this stub, unlike the plug-in, where it tells whether a user has
	/// authorised Twitter.
	/// </summary>
	public bool IsAuthed
	{
		get { return false; }
	}

	public void Init()
	{
		dispatch("twitter_inited");
	}
}

public static class SPInstagram
{
	/// <summary>
	/// Null posts succeed; a test sets an error code (an InstaErrorCode value) to make them fail.
	/// </summary>
	public static int? FailCode;

	private static readonly EventDispatcher sDispatcher = new EventDispatcher();

	public static void addEventListener(string aName, EventHandlerFunction aHandler)
	{
		sDispatcher.addEventListener(aName, aHandler);
	}

	public static void addEventListener(string aName, DataEventHandlerFunction aHandler)
	{
		sDispatcher.addEventListener(aName, aHandler);
	}

	public static void Share(Texture2D aTexture)
	{
		Share(aTexture, string.Empty);
	}

	public static void Share(Texture2D aTexture, string aMessage)
	{
		Console.WriteLine("Instagram post: " + aTexture.width + "x" + aTexture.height + " image \"" + aMessage + "\"");
		if (FailCode.HasValue)
			sDispatcher.dispatch("post_failed", FailCode.Value);
		else
			sDispatcher.dispatch("post_succeeded");
	}
}

public static class SPShareUtility
{
	/// <summary>
	/// False unless a test sets it: then Facebook and Twitter posts fail.
	/// </summary>
	public static bool PostsFail;

	public static void FacebookShare(string aMessage)
	{
		Post("Facebook", aMessage, null, SPFacebook.instance);
	}

	public static void FacebookShare(string aMessage, Texture2D aTexture)
	{
		Post("Facebook", aMessage, aTexture, SPFacebook.instance);
	}

	public static void TwitterShare(string aMessage)
	{
		Post("Twitter", aMessage, null, SPTwitter.instance);
	}

	public static void TwitterShare(string aMessage, Texture2D aTexture)
	{
		Post("Twitter", aMessage, aTexture, SPTwitter.instance);
	}

	private static void Post(string aNetwork, string aMessage, Texture2D aTexture, EventDispatcher aDispatcher)
	{
		Console.WriteLine(aNetwork + " post: \"" + aMessage + "\"" + (aTexture != null ? " with an image" : string.Empty));
		aDispatcher.dispatch(PostsFail ? "post_failed" : "post_succeeded");
	}
}
