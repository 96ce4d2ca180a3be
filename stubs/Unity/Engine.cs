// Stand-in for the game engine's object model (UnityEngine): objects, components, the life cycle,
// coroutines and a frame loop on the real clock. Only what the app's scripts and its start call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public class Object
	{
		internal bool mDestroyed;

		public string name;

		/// <summary>
		/// False when the object is null or destroyed, as the engine's objects test.
		/// </summary>
		public static implicit operator bool(Object aObject)
		{
			return aObject != null && !aObject.mDestroyed;
		}

		public static void Destroy(Object aObject)
		{
			DestroyImmediate(aObject);
		}

		public static void DestroyImmediate(Object aObject)
		{
			if (!aObject)
				return;

			GameObject gameObject = aObject as GameObject;
			Component component = aObject as Component;
			if (gameObject != null)
			{
				gameObject.SetActive(false);
				gameObject.transform.parent = null;
				foreach (Component each in gameObject.Components)
					each.mDestroyed = true;
			}
			else if (component != null)
			{
				Engine.Disable(component);
				component.gameObject.Components.Remove(component);
			}
			aObject.mDestroyed = true;
		}

		public static void DontDestroyOnLoad(Object aObject)
		{
			// There is one scene, so every object already lives for the whole run.
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> Components = new List<Component>();
		private bool mActiveSelf = true;

		public GameObject(string aName)
		{
			name = aName;
			transform = new Transform();
			transform.Attach(this);
			Components.Add(transform);
		}

		public Transform transform { get; private set; }

		public bool activeSelf
		{
			get { return mActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get { return mActiveSelf && !mDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.name = name;
			component.Attach(this);
			Components.Add(component);
			if (activeInHierarchy)
				Engine.Enable(component);
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component component in Components)
			{
				T found = component as T;
				if (found != null && !component.mDestroyed)
					return found;
			}
			return null;
		}

		public void SetActive(bool aValue)
		{
			if (mActiveSelf == aValue)
				return;
			bool wasActive = activeInHierarchy;
			mActiveSelf = aValue;
			if (wasActive != activeInHierarchy)
				Propagate(!wasActive);
		}

		/// <summary>
		/// Tells every component below this object, whose own flag is on, that it became active or
		/// inactive in the hierarchy.
		/// </summary>
		internal void Propagate(bool aActive)
		{
			foreach (Component component in Components.ToArray())
			{
				if (aActive)
					Engine.Enable(component);
				else
					Engine.Disable(component);
			}
			foreach (Transform child in transform.Children.ToArray())
			{
				if (child.gameObject.mActiveSelf)
					child.gameObject.Propagate(aActive);
			}
		}
	}

	public class Component : Object
	{
		internal bool mAwoken;
		internal bool mEnabled;
		internal bool mStarted;
		private GameObject mGameObject;

		internal void Attach(GameObject aGameObject)
		{
			mGameObject = aGameObject;
		}

		public GameObject gameObject
		{
			get { return mGameObject; }
		}

		public Transform transform
		{
			get { return mGameObject.transform; }
		}

		public Renderer renderer
		{
			get { return mGameObject.GetComponent<Renderer>(); }
		}

		public T GetComponent<T>() where T : class
		{
			return mGameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine(IEnumerator aRoutine)
		{
			Engine.StartCoroutine(this, aRoutine);
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> Children = new List<Transform>();
		private Transform mParent;

		public Vector3 localPosition;

		public Transform parent
		{
			get { return mParent; }
			set
			{
				bool wasActive = gameObject.activeInHierarchy;
				if (mParent != null)
					mParent.Children.Remove(this);
				mParent = value;
				if (mParent != null)
					mParent.Children.Add(this);
				if (wasActive != gameObject.activeInHierarchy)
					gameObject.Propagate(!wasActive);
			}
		}

		public int childCount
		{
			get { return Children.Count; }
		}

		public Transform GetChild(int aIndex)
		{
			return Children[aIndex];
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float Seconds;

		public WaitForSeconds(float aSeconds)
		{
			Seconds = aSeconds;
		}
	}

	/// <summary>
	/// Implemented by stand-in components that still have work for coming frames (a playing tween).
	/// </summary>
	internal interface IPending
	{
		bool Pending { get; }
	}

	/// <summary>
	/// The frame loop: Awake, OnEnable/OnDisable, Start and Update found by name, and coroutines.
	/// The start and the tests drive it with Frame or RunFrames.
	/// </summary>
	public static class Engine
	{
		private const int FRAME_MILLISECONDS = 16;

		private sealed class Routine
		{
			public MonoBehaviour Owner;
			public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
			public float WakeAt;
		}

		private static readonly Stopwatch sClock = Stopwatch.StartNew();
		private static readonly List<Component> sLive = new List<Component>();
		private static readonly List<Routine> sRoutines = new List<Routine>();
		private static readonly Dictionary<string, MethodInfo> sMessages = new Dictionary<string, MethodInfo>();
		private static float sLastFrame;

		internal static float Now
		{
			get { return (float)sClock.Elapsed.TotalSeconds; }
		}

		internal static float DeltaTime { get; private set; }

		/// <summary>
		/// True while a component waits for its Start, a coroutine runs or a tween plays.
		/// </summary>
		public static bool Pending
		{
			get
			{
				if (sRoutines.Count > 0)
					return true;
				foreach (Component component in sLive)
				{
					IPending pending = component as IPending;
					if (!component.mStarted || (pending != null && pending.Pending))
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// One frame: Start for new components, Update for every active one, then the coroutines
		/// whose wait is over.
		/// </summary>
		public static void Frame()
		{
			float now = Now;
			DeltaTime = now - sLastFrame;
			sLastFrame = now;

			foreach (Component component in sLive.ToArray())
			{
				if (component.mEnabled && !component.mStarted)
				{
					component.mStarted = true;
					Send(component, "Start");
				}
			}
			foreach (Component component in sLive.ToArray())
			{
				if (component.mEnabled)
					Send(component, "Update");
			}
			foreach (Routine routine in sRoutines.ToArray())
			{
				if (sRoutines.Contains(routine) && now >= routine.WakeAt)
					Step(routine);
			}
		}

		/// <summary>
		/// Runs frames on the real clock until nothing is pending, or for aSeconds at the most;
		/// with aUntilIdle false it runs for aSeconds whatever is pending.
		/// </summary>
		public static void RunFrames(float aSeconds, bool aUntilIdle = true)
		{
			float end = Now + aSeconds;
			do
			{
				Frame();
				Thread.Sleep(FRAME_MILLISECONDS);
			}
			while (Now < end && (!aUntilIdle || Pending));
		}

		internal static void Enable(Component aComponent)
		{
			if (aComponent.mEnabled || aComponent.mDestroyed || !aComponent.gameObject.activeInHierarchy)
				return;
			if (!aComponent.mAwoken)
			{
				aComponent.mAwoken = true;
				Send(aComponent, "Awake");
			}
			aComponent.mEnabled = true;
			sLive.Add(aComponent);
			Send(aComponent, "OnEnable");
		}

		internal static void Disable(Component aComponent)
		{
			if (!aComponent.mEnabled)
				return;
			aComponent.mEnabled = false;
			sLive.Remove(aComponent);
			sRoutines.RemoveAll(routine => routine.Owner == aComponent);
			Send(aComponent, "OnDisable");
		}

		internal static void StartCoroutine(MonoBehaviour aOwner, IEnumerator aRoutine)
		{
			if (!aOwner.mEnabled)
			{
				Debug.LogError("Coroutine couldn't be started because " + aOwner.name + " is inactive");
				return;
			}
			Routine routine = new Routine { Owner = aOwner };
			routine.Stack.Push(aRoutine);
			sRoutines.Add(routine);
			Step(routine);
		}

		/// <summary>
		/// Runs a coroutine up to its next wait: null waits a frame, WaitForSeconds its time, and
		/// an enumerator (a request's Send among them) is run to its end before the caller goes on.
		/// </summary>
		private static void Step(Routine aRoutine)
		{
			try
			{
				while (aRoutine.Stack.Count > 0)
				{
					IEnumerator top = aRoutine.Stack.Peek();
					if (!top.MoveNext())
					{
						aRoutine.Stack.Pop();
						continue;
					}
					object current = top.Current;
					IEnumerator nested = current as IEnumerator;
					WaitForSeconds wait = current as WaitForSeconds;
					if (nested != null)
					{
						aRoutine.Stack.Push(nested);
						continue;
					}
					aRoutine.WakeAt = Now + (wait != null ? wait.Seconds : 0f);
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
			}
			sRoutines.Remove(aRoutine);
		}

		private static void Send(Component aComponent, string aMessage)
		{
			MethodInfo method = Find(aComponent.GetType(), aMessage);
			if (method == null)
				return;
			try
			{
				method.Invoke(aComponent, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
		}

		private static MethodInfo Find(Type aType, string aMessage)
		{
			string key = aType.FullName + "." + aMessage;
			MethodInfo method;
			if (sMessages.TryGetValue(key, out method))
				return method;
			for (Type type = aType; type != null && method == null; type = type.BaseType)
				method = type.GetMethod(aMessage, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			sMessages[key] = method;
			return method;
		}
	}
}
