using UnityEngine;

/// <summary>
/// Tells whether the hidden debug screens can be reached; the scene sets mShowDebug.
/// </summary>
public class DebugManager : MonoBehaviour
{
	public bool mShowDebug;
	
	private static DebugManager mInstance = null;
	
	void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this;
		}
		else
		{
			Debug.LogError("There is already another instance of the DebugManager in the scene");
		}
	}
	
	public static DebugManager Instance
	{
		get
		{
			return mInstance;
		}
	}
}
