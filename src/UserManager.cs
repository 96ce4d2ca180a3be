using UnityEngine;

/// <summary>
/// Holds the user's data and whether the user is logged in.
/// </summary>
public class UserManager : MonoBehaviour
{
	private static UserManager mInstance = null;
	
	private UserData mUserData = new UserData();
	
	void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this;
		}
		else
		{
			Debug.LogError("There is already another instance of the UserManager in the scene");
		}
	}
	
	public static UserManager Instance
	{
		get
		{
			return mInstance;
		}
	}
	
	public bool LoggedIn { get; set; }
	
	public UserData UserData
	{
		get
		{
			return mUserData;
		}
	}
}
