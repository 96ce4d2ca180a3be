using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;

using MiniJSON;

using UnityEngine;


/// <summary>
/// Controls the network and server calls for the application
/// </summary>
public class NetworkManager : MonoBehaviour {

	#region Constants

			// Prod server
	private static readonly string BASE_URL			= Environment.GetEnvironmentVariable ("APP_SERVER_URL") ?? "https://app-server.example";

			// Dev server
	private const string BASE_URL_DEV				= "https://app-server-dev.example";

			// Server calls
	private const string BEARER_TOKEN_URL			= "/rest/token/";
	/// <summary>
	/// Paths are appended to BASE_URL or BASE_URL_DEV, chosen per request by mUseDevServer, so the
	/// flag can be switched between calls.
	/// </summary>
	private const string PICTURE_QUERY_URL			= "/rest/pictures/query/";
	private const string LOGIN_URL					= "/rest/login/";
	private const string LOGOUT_URL					= "/rest/logout/";
	private const string USER_CREATION_URL			= "/rest/users/";
	/// <summary>
	/// Activation token and activation share one path: the token is fetched with POST and the
	/// account is activated with PUT.
	/// </summary>
	private const string USER_ACTIVATION_TOKEN_URL	= "/rest/users/{userId}/activate/";
	private const string USER_ACTIVATION_URL		= "/rest/users/{userId}/activate/";
	/// <summary>
	/// Reset-token and change-password share one path: the token is fetched with POST and the new
	/// password is sent with PUT.
	/// </summary>
	private const string RESET_PASSWORD_TOKEN_URL	= "/rest/users/{userId}/resetpassword/";
	private const string QUERY_USER_URL				= "/rest/users/query/";
	private const string CHANGE_ACCOUNT_INFO_URL	= "/rest/users/{userId}";
	private const string CHANGE_PASSWORD_URL		= "/rest/users/{userId}/resetpassword/";

	#endregion


	#region Exposed Variables

		//  Use the development server instead of the production one
	[HideInInspector]
	public bool					mUseDevServer;

	#endregion


	#region Structs/Enums
	/// <summary>
	/// Generic container to help assembling login informations.
	/// </summary>
	public struct LoginInfo {

						// Input texts in the ui
		public string		mEmail;
		public string		mPassword;

						/// <summary>
						/// Initializes a new instance of the <see cref="NetworkManager+LoginInfo"/> struct.
						/// </summary>
						/// <param name="aEmail">A email.</param>
						/// <param name="aPassword">A password.</param>
		public LoginInfo (string aEmail, string aPassword) {
			mEmail		= aEmail;
			mPassword	= aPassword;
		}

	}

	/// <summary>
	/// Generic container to help assembling forgot password informations.
	/// </summary>
	public struct ForgotPasswordInfo {

						// Input texts in the ui
		public string		mEmail;
		
						/// <summary>
						/// Initializes a new instance of the <see cref="NetworkManager+ForgotPasswordInfo"/> struct.
						/// </summary>
						/// <param name="aEmail">A email.</param>
		public ForgotPasswordInfo (string aEmail) {
			mEmail		= aEmail;
		}
	}

	/// <summary>
	/// Generic container to help assembling account informations.
	/// </summary>
	public struct AccountInfo {

						// UserData info to modify
		public	string	mFirstName;
		public	string	mLastName;
		public	string	mEmail;
		public	string	mGender;
		public	string	mAddress;
		public	string	mCity;
		public	string	mPostalCode;
		
						/// <summary>
						/// Initializes a new instance of the <see cref="NetworkManager+AccountInfo"/> struct.
						/// </summary>
		public AccountInfo (string aFirstName, string aLastName, string aEmail, string aGender, string aAddress, string aCity, string aPostalCode) {
			mFirstName	= aFirstName;
			mLastName	= aLastName;
			mEmail		= aEmail;
			mGender		= aGender;
			mAddress	= aAddress;
			mCity		= aCity;
			mPostalCode = aPostalCode;
			
		}
	}

	/// <summary>
	/// Generic container to help assembling user activation informations.
	/// </summary>
	public struct ActivateUserInfo {

								// UserData info to modify
		public	string	mNewPassword;
		
								/// <summary>
								/// Initializes a new instance of the <see cref="NetworkManager+ActivateUserInfo"/> struct.
								/// </summary>
								/// <param name="aNewPassword">A new password.</param>
		public ActivateUserInfo (string aNewPassword) {
			mNewPassword	= aNewPassword;	
		}
	}

	/// <summary>
	/// Generic container to help assembling password informations.
	/// </summary>
	public struct PasswordInfo {

								// UserData info to modify
		public	string	mNewPassword;

								/// <summary>
								/// Initializes a new instance of the <see cref="NetworkManager+PasswordInfo"/> struct.
								/// </summary>
								/// <param name="aNewPassword">A new password.</param>
		public PasswordInfo (string aNewPassword) {
			mNewPassword	= aNewPassword;	
		}
	}
	#endregion



	#region Events

	/// <summary>
	/// Every event passes the last HTTP status and an error message; a null message means the call
	/// and its parsing succeeded.
	/// </summary>
	public event Action<int, string>		OnBearerToken;
	public event Action<int, string>		OnUserActivationToken;
	public event Action<int, string>		OnChangePasswordToken;
	public event Action<int, string>		OnLogin;
	public event Action<int, string>		OnLogout;
	public event Action<int, string>		OnQueryPictures;
	public event Action<int, string>		OnCreateUser;
	public event Action<int, string>		OnActivateUser;
	public event Action<int, string>		OnQueryUser;
	public event Action<int, string>		OnChangeAccountInfo;
	public event Action<int, string>		OnChangePassword;	

	#endregion

	#region Life Cycle

	/// <summary>
	/// Only the first instance to wake is kept; later ones log an error but stay alive and never
	/// become Instance.
	/// </summary>
	private static NetworkManager		mInstance		= null;
	/// <summary>
	/// Shared by all requests and only set when a response arrives, so a network failure or a call
	/// that reads no response reports the status of an earlier request.
	/// </summary>
	private int							mStatus;

	void Awake () {

		// Instance stays null until some NetworkManager has run Awake, so callers must not use it
		// earlier.
		if (mInstance == null) {
			mInstance = this;
		}

		else {
			Debug.LogError ("There is already another instance of the NetworkManager in the scene");
		}

	}

	#endregion


	#region Queries

	/// <summary>
	/// The single instance of the NetworkManager
	/// </summary>
	public static NetworkManager Instance {

		get {
			return mInstance;
		}

	}

	/// <summary>
	///  Gets the bearer token.
	/// </summary>
	public void GetBearerToken () {

		string		aError		= null;

		try {
			// Only errors thrown while starting the coroutine land in this catch; failures inside
			// the request are reported by the coroutine itself.
			StartCoroutine (DoGetBearerToken ());
		}

		catch (Exception e) {

			aError	= e.Message;

			if (OnBearerToken != null) {
				OnBearerToken (mStatus, aError);
			}
		}
	}

	/// <summary>
	/// Gets the bearer token.
	/// </summary>
	private IEnumerator DoGetBearerToken () {

		// Empty error string
		string		aError		= null;

		// Make sure we have network access
		if (Application.internetReachability != NetworkReachability.NotReachable) {


			// Get the url
			string		aUrl		= (mUseDevServer ? BASE_URL_DEV : BASE_URL) + BEARER_TOKEN_URL;


			// Init our query in POST
			HTTP.Request		aQuery		= new HTTP.Request ("POST", aUrl);
			aQuery.headers.Add ("Content-Type", "application/x-www-form-urlencoded");
			aQuery.headers.Add ("Content-length", "0");
			// The token request has no body; this header is its only credential.
			aQuery.headers.Add ("WWW-Authenticate","YOUR_APP_SECRET");		

			// yield Send request
			yield return aQuery.Send ();
			
			// Check if request resulted in exception: bad URL, socket error, timeout, etc			
			if (aQuery.exception != null) {
				aError	= aQuery.exception.Message;

				// Feedback
				Debug.LogError (aError);
			}
		
			// Request finished, without exceptions
			else {

							// Get the response
				HTTP.Response		aResponse		= aQuery.response;					
				// The status is stored before parsing, so a parse failure is still reported with
				// the real HTTP status.
				mStatus								= aResponse.status;	
				
				
				try {
										// Parse.
					ParseBearerTokenData (aResponse.Text);							
				}
				catch (Exception e) {
					aError		= e.Message;					
				}
			}

		}
		
		// No network access
		else {
			aError		= LocalizationManager.GetString (EString.str_network_reachability_error);
		}

		
			// Report any error back to the initial pinger
		if (OnBearerToken != null) {
			// Called once on every path, either with a null error on success or with an exception,
			// parse or reachability message.
			OnBearerToken (mStatus, aError);
		}
	}

	/// <summary>
	/// Parses the bearer token.
	/// </summary>
	/// <param name="aData">Response Data coming from the request</param>
	private void ParseBearerTokenData (string aData) {


		// deserialize according to results
		Dictionary<string,object>			aResultDictionary		= Json.Deserialize (aData) as Dictionary<string,object>;
		

			// Retreive bearer token
		UserManager.Instance.UserData.BearerToken						= (string) aResultDictionary["token"];


	}

	/// <summary>
	/// Queries the pictures.
	/// </summary>
	public void QueryPictures () {

		string		aError		= null;

		try {
			StartCoroutine (DoQueryPictures ());
		}

		catch (Exception e) {

			aError	= e.Message;

			if (OnQueryPictures != null) {
				OnQueryPictures (mStatus, aError);
			}
		}
	}

	/// <summary>
	/// Queries the pictures coroutine.
	/// </summary>
	private IEnumerator DoQueryPictures () {

		// Empty error string
		string		aError		= null;

		// Make sure we have network access
		if (Application.internetReachability != NetworkReachability.NotReachable) {


			// Get the url
			string		aUrl		= (mUseDevServer ? BASE_URL_DEV : BASE_URL) + PICTURE_QUERY_URL + "?email=" + Uri.EscapeDataString (UserManager.Instance.UserData.Email);


			// Init our query in GET
			HTTP.Request		aQuery		= new HTTP.Request ("GET", aUrl);
			aQuery.headers.Add ("Content-Type", "application/json");
			// The bearer token from GetBearerToken is needed here, so that call must finish first.
			aQuery.headers.Add ("Authorization", UserManager.Instance.UserData.BearerToken);		

			// yield Send request
			yield return aQuery.Send ();
			
			// Check if request resulted in exception: bad URL, socket error, timeout, etc			
			if (aQuery.exception != null) {
				aError	= aQuery.exception.Message;

				// Feedback
				Debug.LogError (aError);
			}
		
			// Query pictures finished, without exceptions
			else {

							// Get the response
				HTTP.Response		aResponse		= aQuery.response;					
				mStatus								= aResponse.status;	
				
				
				try {
										// Parse pictures response.
					ParseQueryPictureData (aResponse.Text);							
				}
				catch (Exception e) {
					aError		= e.Message;					
				}
			}

		}
		
		// No network access
		else {
			aError		= LocalizationManager.GetString (EString.str_network_reachability_error);
		}

		
			// Report any error back to the initial pinger
		if (OnQueryPictures != null) {
			OnQueryPictures (mStatus, aError);
		}
		
	}

	/// <summary>
	/// Parses the query picture data.
	/// </summary>
	/// <param name="aData">Response Data coming from the request</param>
	private void ParseQueryPictureData (string aData) {


		// deserialize according to results
		List<object>			aResultList		= Json.Deserialize (aData) as List<object>;

		// Initalize the list
		List<PictureData>		aPictures		= new List<PictureData> ();

		// Go through the lsit
		for (int i = 0; i < aResultList.Count; ++i) {
				

							// Create descriptor dictionnary
			Dictionary<string, object>		aPictureDictionary			= aResultList[i] as Dictionary<string,object>;

				// Create data
			PictureData						aPicture						= new PictureData ();
			// MiniJSON gives integer numbers as long, so these casts hold only while the server
			// sends whole numbers.
			aPicture.Id														= ((long) aPictureDictionary["id"]);
			aPicture.BlobKey												= ((string) aPictureDictionary["blobKey"]);
			aPicture.ServingUrl 											= ((string) aPictureDictionary["servingUrl"]);
			aPicture.Name													= ((string) aPictureDictionary["name"]);
			aPicture.TimeStamp												= ((long) aPictureDictionary["timestamp"]);
			aPicture.Identifier												= ((string) aPictureDictionary["identifier"]);
			aPicture.Owner													= ((string) aPictureDictionary["owner"]);

				// Add to the list
			aPictures.Add (aPicture); 
		}
		
				// Save the pictures
		UserManager.Instance.UserData.Pictures									= aPictures;
	}

	/// <summary>
	/// Logs in the user.
	/// </summary>
	public void Login (LoginInfo aLoginInfo) {

		string		aError		= null;

		try {
			StartCoroutine (DoLogin (aLoginInfo));
		}

		catch (Exception e) {

			aError	= e.Message;

			if (OnLogin != null) {
				OnLogin (mStatus, aError);
			}
		}
	}

	/// <summary>
	/// Logins the coroutine.
	/// </summary>
	/// <param name="aLoginInfo">A login info.</param>
	private IEnumerator DoLogin (LoginInfo aLoginInfo) {

		// Empty error string
		string		aError		= null;

		// Make sure we have network access
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			

							// Post data
			string		aPostData				= "email=" + Uri.EscapeDataString (aLoginInfo.mEmail);
						// Values are URL encoded, so the body is ASCII whatever they hold.
						aPostData				+= "&password=" + Uri.EscapeDataString (aLoginInfo.mPassword);
			byte[]		aPostBytes				= Encoding.ASCII.GetBytes (aPostData);
	
						// Get the url
			string		aUrl					= (mUseDevServer ? BASE_URL_DEV : BASE_URL) + LOGIN_URL;
	
	
						// Init our query in POST
			HTTP.Request		aQuery			= new HTTP.Request ("POST", aUrl);
			// The same header pattern is used by the other POSTs that send a body.
			aQuery.headers.Add ("Content-Type", "application/x-www-form-urlencoded");
			aQuery.headers.Add ("Content-length", "0");
			aQuery.headers.Add ("Authorization",UserManager.Instance.UserData.BearerToken);		
			aQuery.Bytes		= aPostBytes;

				                                        	
			
			// yield Send request
			yield return aQuery.Send ();
			
			// Check if request resulted in exception: bad URL, socket error, timeout, etc			
			if (aQuery.exception != null) {
				aError	= aQuery.exception.Message;

				// Feedback
				Debug.LogError (aError);
			}

			// Request finished, without exceptions
			else {

							// Get the response
				HTTP.Response		aResponse		= aQuery.response;					
				mStatus								= aResponse.status;	

				
				// deserialize according to results
				try {
										// Save these.
					UserManager.Instance.UserData.Email						= aLoginInfo.mEmail;
					// Saved before parsing, so they are kept even when the login response fails to
					// parse.
					UserManager.Instance.UserData.Password					= aLoginInfo.mPassword;					

										// Parse Login response.
					ParseLoginData (aResponse.Text);							
				}
				catch (Exception e) {
					aError		= e.Message;					
				}
			}

		}
		
		// No network access
		else {
			aError		= LocalizationManager.GetString (EString.str_network_reachability_error);
		}

		
			// Report any error back to the initial pinger
		if (OnLogin != null) {
			OnLogin (mStatus, aError);
		}
	}

	/// <summary>
	/// Parses the login data.
	/// </summary>
	/// <param name="aData">Response Data coming from the request</param>
	private void ParseLoginData (string aData) {


		// deserialize according to results
		Dictionary<string,object>			aResultDictionary		= Json.Deserialize (aData) as Dictionary<string,object>;
		

		// Retreive log token
		UserManager.Instance.UserData.LogToken						= (string) aResultDictionary["token"];

	}

	/// <summary>
	/// Logs out the user.
	/// </summary>	
	public void Logout () {

		string		aError		= null;

		try {
			StartCoroutine (DoLogout ());
		}

		catch (Exception e) {

			aError	= e.Message;

			if (OnLogout != null) {
				OnLogout (mStatus, aError);
			}
		}
	}

	/// <summary>
	/// Logouts the coroutine.
	/// </summary>
	private IEnumerator DoLogout () {

		// Empty error string
		string		aError		= null;

		// Make sure we have network access
		if (Application.internetReachability != NetworkReachability.NotReachable) {
	
						// Get the url
			string		aUrl		= (mUseDevServer ? BASE_URL_DEV : BASE_URL) + LOGOUT_URL;	
	
	
						// Init our query in POST
			HTTP.Request		aQuery			= new HTTP.Request ("POST", aUrl);
			aQuery.headers.Add ("Content-Type", "application/x-www-form-urlencoded");
			aQuery.headers.Add ("Content-length", "0");
			// Logout is authorized with the log token from login, not the bearer token.
			aQuery.headers.Add ("Authorization", UserManager.Instance.UserData.LogToken);
			
			
						// yield Send request
			yield return aQuery.Send ();
			
						// Check if request resulted in exception: bad URL, socket error, timeout, etc			
			if (aQuery.exception != null) {
				// Logout reads no response, so mStatus still holds the status of the previous
				// request.
				aError	= aQuery.exception.Message;
				
							// Feedback
				Debug.LogError (aError);
			}
		}
		
					// No network access
		else {
			aError		= LocalizationManager.GetString (EString.str_network_reachability_error);
		}
		
		
					// Report any error back to the initial pinger
		if (OnLogout != null) {
			OnLogout (mStatus, aError);
		}				
	}

	/// <summary>
	/// Creates the user.
	/// </summary>	
	public void CreateUser (AccountInfo aAccountInfo) {

		string		aError		= null;

		try {
			StartCoroutine (DoCreateUser (aAccountInfo));
		}

		catch (Exception e) {

			aError	= e.Message;

			if (OnCreateUser != null) {
				OnCreateUser (mStatus, aError);
			}
		}
	}

	/// <summary>
	/// Creates the user coroutine.
	/// </summary>
	/// <param name="aAccountInfo">A account info.</param>
	private IEnumerator DoCreateUser (AccountInfo aAccountInfo) {

		// Empty error string
		string		aError		= null;

		// Make sure we have network access
		if (Application.internetReachability != NetworkReachability.NotReachable) {
					

						// Create structure
			Dictionary<string,object>			aDictionary			= CreateUserCreationDataDictionary (aAccountInfo);
			

						// Go back to string
			string		aPostData				= Json.Serialize (aDictionary);
			// The serializer escapes non-ASCII characters, so the JSON is ASCII.
			byte[]		aPostBytes				= Encoding.ASCII.GetBytes (aPostData);
	
						// Get the url
			string		aUrl					= (mUseDevServer ? BASE_URL_DEV : BASE_URL) + USER_CREATION_URL;
	
	
						// Init our query in POST
			HTTP.Request		aQuery			= new HTTP.Request ("POST", aUrl);
			aQuery.headers.Add ("Content-Type", "application/json");
			aQuery.headers.Add ("Content-length", "0");
			aQuery.headers.Add ("Authorization",UserManager.Instance.UserData.BearerToken);		
			aQuery.Bytes		= aPostBytes;																													
			
			// yield Send request
			yield return aQuery.Send ();
			
			// Check if request resulted in exception: bad URL, socket error, timeout, etc			
			if (aQuery.exception != null) {
				aError	= aQuery.exception.Message;

				// Feedback
				Debug.LogError (aError);
			}

			// Request finished, without exceptions
			else {

							// Get the response
				HTTP.Response		aResponse		= aQuery.response;					
				mStatus								= aResponse.status;	

				
				// deserialize according to results
				try {				
										// Parse create user response.
					ParseCreateUserData (aResponse.Text);							
				}
				catch (Exception e) {
					aError		= e.Message;					
				}
			}

		}
		
		// No network access
		else {
			aError		= LocalizationManager.GetString (EString.str_network_reachability_error);
		}

		
			// Report any error back to the initial pinger
		if (OnCreateUser != null) {
			OnCreateUser (mStatus, aError);
		}
	}

	/// <summary>
	/// Parses the create user data.
	/// </summary>
	/// <param name="aData">Response Data coming from the request</param>
	private void ParseCreateUserData (string aData) {
		ParseUserData (aData);
	}


	/// <summary>
	/// Gets the user activation token.
	/// </summary>
	public void GetUserActivationToken () {
		string		aError		= null;

		try {
			StartCoroutine (DoGetUserActivationToken ());
		}

		catch (Exception e) {

			aError	= e.Message;

			if (OnUserActivationToken != null) {
				OnUserActivationToken (mStatus, aError);
			}
		}
	}

	/// <summary>
	/// Gets the user activation token.
	/// </summary>	
	private IEnumerator DoGetUserActivationToken () {

		// Empty error string
		string		aError		= null;

		// Make sure we have network access
		if (Application.internetReachability != NetworkReachability.NotReachable) {				

						// Get the url
			string		aUrl		= (mUseDevServer ? BASE_URL_DEV : BASE_URL) + USER_ACTIVATION_TOKEN_URL.Replace ("{userId}", UserManager.Instance.UserData.Id.ToString ());

	
						// Init our query in POST
			HTTP.Request		aQuery			= new HTTP.Request ("POST", aUrl);
			aQuery.headers.Add ("Content-Type", "application/json");
			aQuery.headers.Add ("Content-length", "0");
			aQuery.headers.Add ("Authorization",UserManager.Instance.UserData.BearerToken);		
																									
			
						// yield Send request
			yield return aQuery.Send ();
			
						// Check if request resulted in exception: bad URL, socket error, timeout, etc			
			if (aQuery.exception != null) {
				aError	= aQuery.exception.Message;

							// Feedback
				Debug.LogError (aError);
			}

						// Request finished, without exceptions
			else {

								// Get the response
				HTTP.Response		aResponse		= aQuery.response;					
				mStatus								= aResponse.status;	

				
									// deserialize according to results
				try {				
										// Parse 
					ParseUserActivationData (aResponse.Text);							
				}
				catch (Exception e) {
					aError		= e.Message;					
				}
			}

		}
		
					// No network access
		else {
			aError		= LocalizationManager.GetString (EString.str_network_reachability_error);
		}

		
					// Report any error back to the initial pinger
		if (OnUserActivationToken != null) {
			OnUserActivationToken (mStatus, aError);
		}
	}


	/// <summary>
	/// Parses the user activation data.
	/// </summary>
	/// <param name="aData">Response Data coming from the request</param>
	private void ParseUserActivationData (string aData) {

		Debug.Log ("PARSED USER ACTIVATION DATAT");
		
		// Save the activation token
		UserManager.Instance.UserData.UserActivationToken						= aData;	

	}


	/// <summary>
	/// Activates the user.
	/// </summary>
	public void ActivateUser (ActivateUserInfo aActivateUserInfo) {
		string		aError		= null;

		try {
			StartCoroutine (DoActivateUser (aActivateUserInfo));
		}

		catch (Exception e) {

			aError	= e.Message;

			if (OnActivateUser != null) {
				OnActivateUser (mStatus, aError);
			}
		}
	}

	/// <summary>
	/// Activates the user.
	/// </summary>	
	private IEnumerator DoActivateUser (ActivateUserInfo aActivateUserInfo) {

		// Empty error string
		string		aError		= null;

		// Make sure we have network access
		if (Application.internetReachability != NetworkReachability.NotReachable) {				

						// Post data
			string		aPostData				= "password=" + Uri.EscapeDataString (aActivateUserInfo.mNewPassword);
			byte[]		aPostBytes				= Encoding.ASCII.GetBytes (aPostData);
	
						// Get the url
			string		aUrl					= (mUseDevServer ? BASE_URL_DEV : BASE_URL) + USER_ACTIVATION_URL.Replace ("{userId}", UserManager.Instance.UserData.Id.ToString ());

	
						// Init our query in PUT
			HTTP.Request		aQuery			= new HTTP.Request ("PUT", aUrl);
			aQuery.headers.Add ("Content-Type", "application/x-www-form-urlencoded");
			// Activation is authorized with the token from GetUserActivationToken, so that call
			// must succeed first.
			aQuery.headers.Add ("Authorization",UserManager.Instance.UserData.UserActivationToken);		
			aQuery.Bytes		= aPostBytes;

																									
			
						// yield Send request
			yield return aQuery.Send ();
			
						// Check if request resulted in exception: bad URL, socket error, timeout, etc			
			if (aQuery.exception != null) {
				aError	= aQuery.exception.Message;

							// Feedback
				Debug.LogError (aError);
			}

			// Request finished, without exceptions: an HTTP error status fails it too
			else {
				mStatus								= aQuery.response.status;
				if (mStatus >= 400) {
					aError		= LocalizationManager.GetString (EString.str_network_error);
				}
			}
		}
		
					// No network access
		else {
			aError		= LocalizationManager.GetString (EString.str_network_reachability_error);
		}

		
					// Report any error back to the initial pinger
		if (OnActivateUser != null) {
			OnActivateUser (mStatus, aError);
		}
	}


	/// <summary>
	/// Querys the user.
	/// </summary>
	public void QueryUser (string aToken) {
	
		Debug.Log ("QueryUser");
		string		aError		= null;

		try {
			StartCoroutine (DoQueryUser (aToken));
		}

		catch (Exception e) {

			aError	= e.Message;

			if (OnQueryUser != null) {
				OnQueryUser (mStatus, aError);
			}
		}
	}

	/// <summary>
	/// Querys the user.
	/// </summary>	
	private IEnumerator DoQueryUser (string aToken) {

		// Empty error string
		string		aError		= null;
		
		Debug.Log ("TOKEN REQUESTED");

		// Make sure we have network access
		if (Application.internetReachability != NetworkReachability.NotReachable) {			

						// Get the url
			string		aUrl		= (mUseDevServer ? BASE_URL_DEV : BASE_URL) + QUERY_USER_URL + "?email=" + Uri.EscapeDataString (UserManager.Instance.UserData.Email);

	
						// Init our query in GET
			HTTP.Request		aQuery			= new HTTP.Request ("GET", aUrl);
			aQuery.headers.Add ("Content-Type", "application/json");
			// The caller chooses the authorization token, unlike the other queries.
			aQuery.headers.Add ("Authorization", aToken);																													
			
						// yield Send request
			yield return aQuery.Send ();
			
						// Check if request resulted in exception: bad URL, socket error, timeout, etc			
			if (aQuery.exception != null) {
				aError	= aQuery.exception.Message;

							// Feedback
				Debug.LogError (aError);
			}

						// Request finished, without exceptions
			else {

								// Get the response
				HTTP.Response		aResponse		= aQuery.response;					
				mStatus								= aResponse.status;	

				
									// deserialize according to results
				try {				
										// Parse query user response.
					ParseQueryUserData (aResponse.Text);							
				}
				catch (Exception e) {
					aError		= e.Message;					
					// The status is stored before parsing, so a failed parse still reports it.
					Debug.Log ("Error in parsing query :" + aError);
				}
			}

		}
		
					// No network access
		else {
			aError		= LocalizationManager.GetString (EString.str_network_reachability_error);
		}

		
					// Report any error back to the initial pinger
		if (OnQueryUser != null) {
			OnQueryUser (mStatus, aError);
		}
	}

	/// <summary>
	/// Parses the query user data.
	/// </summary>
	/// <param name="aData">Response Data coming from the request</param>
	private void ParseQueryUserData (string aData) {
		ParseUserData (aData);
	}

/// <summary>
	/// Gets the change password token.
	/// </summary>	
	public void GetChangePasswordToken () {
		string		aError		= null;

		try {
			StartCoroutine (DoGetChangePasswordToken ());
		}

		catch (Exception e) {

			aError	= e.Message;

			if (OnChangePasswordToken != null) {
				OnChangePasswordToken (mStatus, aError);
			}
		}
	}

	/// <summary>
	/// Gets the change password token.
	/// </summary>	
	private IEnumerator DoGetChangePasswordToken () {

		// Empty error string
		string		aError		= null;

		// Make sure we have network access
		if (Application.internetReachability != NetworkReachability.NotReachable) {				

						// Get the url
			string		aUrl		= (mUseDevServer ? BASE_URL_DEV : BASE_URL) + RESET_PASSWORD_TOKEN_URL.Replace ("{userId}", UserManager.Instance.UserData.Id.ToString ());

	
						// Init our query in POST
			HTTP.Request		aQuery			= new HTTP.Request ("POST", aUrl);
			aQuery.headers.Add ("Content-Type", "application/json");
			aQuery.headers.Add ("Content-length", "0");
			aQuery.headers.Add ("Authorization",UserManager.Instance.UserData.BearerToken);		
																									
			
						// yield Send request
			yield return aQuery.Send ();
			
						// Check if request resulted in exception: bad URL, socket error, timeout, etc			
			if (aQuery.exception != null) {
				aError	= aQuery.exception.Message;

							// Feedback
				Debug.LogError (aError);
			}

						// Request finished, without exceptions
			else {

								// Get the response
				HTTP.Response		aResponse		= aQuery.response;					
				mStatus								= aResponse.status;	

				
									// deserialize according to results
				try {				
										// Parse 
					ParseChangePasswordData (aResponse.Text);							
				}
				catch (Exception e) {
					aError		= e.Message;					
				}
			}

		}
		
					// No network access
		else {
			aError		= LocalizationManager.GetString (EString.str_network_reachability_error);
		}

		
					// Report any error back to the initial pinger
		if (OnChangePasswordToken != null) {
			OnChangePasswordToken (mStatus, aError);
		}
	}


	/// <summary>
	/// Parses the change password data.
	/// </summary>
	/// <param name="aData">Response Data coming from the request</param>
	private void ParseChangePasswordData (string aData) {
		
		// Save the change password token
		UserManager.Instance.UserData.ChangePasswordToken						= aData;	

	}
	
	/// <summary>
	/// Changes the account info.
	/// </summary>
	public void ChangeAccountInfo (AccountInfo aAccountInfo) {
		string		aError		= null;

		try {
			StartCoroutine (DoChangeAccountInfo (aAccountInfo));
		}

		catch (Exception e) {

			aError	= e.Message;

			if (OnChangeAccountInfo != null) {
				OnChangeAccountInfo (mStatus, aError);
			}
		}
	}

	/// <summary>
	/// Changes the account info coroutine.
	/// </summary>
	/// <param name="aAccountInfo">A account info.</param>
	private IEnumerator DoChangeAccountInfo (AccountInfo aAccountInfo) {

		// Empty error string
		string		aError		= null;

		// Make sure we have network access
		if (Application.internetReachability != NetworkReachability.NotReachable) {
					

						// Create structure
			Dictionary<string,object>			aDictionary			= CreateUserDataDictionary (aAccountInfo);
			

						// Go back to string
			string		aPostData				= Json.Serialize (aDictionary);
			byte[]		aPostBytes				= Encoding.ASCII.GetBytes (aPostData);
	
						// Get the url
			string		aUrl					= (mUseDevServer ? BASE_URL_DEV : BASE_URL) + CHANGE_ACCOUNT_INFO_URL;
			// Replace leaves the URL unchanged if the placeholder is missing, so the path must
			// keep "{userId}".
			aUrl								= aUrl.Replace("{userId}", UserManager.Instance.UserData.Id.ToString ());
	
	
						// Init our query in PUT
			HTTP.Request		aQuery			= new HTTP.Request ("PUT", aUrl);
			aQuery.headers.Add ("Content-Type", "application/json");
			aQuery.headers.Add ("Authorization",UserManager.Instance.UserData.BearerToken);		
			aQuery.Bytes		= aPostBytes;																													
			
			// yield Send request
			yield return aQuery.Send ();
			
			// Check if request resulted in exception: bad URL, socket error, timeout, etc			
			if (aQuery.exception != null) {
				aError	= aQuery.exception.Message;

				// Feedback
				Debug.LogError (aError);
			}

			// Request finished, without exceptions: an HTTP error status fails it too
			else {
				mStatus								= aQuery.response.status;
				if (mStatus >= 400) {
					aError		= LocalizationManager.GetString (EString.str_network_error);
				}
			}

		}
		
		// No network access
		else {
			aError		= LocalizationManager.GetString (EString.str_network_reachability_error);
		}

		
			// Report any error back to the initial pinger
		if (OnChangeAccountInfo != null) {
			OnChangeAccountInfo (mStatus, aError);
		}
	}

		/// <summary>
	/// Changes the password.
	/// </summary>
	public void ChangePassword (PasswordInfo aPasswordInfo) {
		string		aError		= null;

		try {
			StartCoroutine (DoChangePassword (aPasswordInfo));
		}

		catch (Exception e) {

			aError	= e.Message;

			if (OnChangePassword != null) {
				OnChangePassword (mStatus, aError);
			}
		}
	}

	/// <summary>
	/// Changes the password coroutine.
	/// </summary>
	/// <param name="aPasswordInfo">A password info.</param>
	private IEnumerator DoChangePassword (PasswordInfo aPasswordInfo) {

		// Empty error string
		string		aError		= null;

		// Make sure we have network access
		if (Application.internetReachability != NetworkReachability.NotReachable) {
								// Post data
			string		aPostData				= "password=" + Uri.EscapeDataString (aPasswordInfo.mNewPassword);
			byte[]		aPostBytes				= Encoding.ASCII.GetBytes (aPostData);
	
						// Get the url
			string		aUrl					= (mUseDevServer ? BASE_URL_DEV : BASE_URL) + CHANGE_PASSWORD_URL;
			aUrl								= aUrl.Replace("{userId}", UserManager.Instance.UserData.Id.ToString ());
	

						// Init our query in PUT
			HTTP.Request		aQuery			= new HTTP.Request ("PUT", aUrl);
			aQuery.headers.Add ("Content-Type", "application/x-www-form-urlencoded");
			// Needs the token from GetChangePasswordToken to have been stored first.
			aQuery.headers.Add ("Authorization",UserManager.Instance.UserData.ChangePasswordToken);		
			aQuery.Bytes		= aPostBytes;																													
			
			// yield Send request
			yield return aQuery.Send ();
			
			// Check if request resulted in exception: bad URL, socket error, timeout, etc			
			if (aQuery.exception != null) {
				aError	= aQuery.exception.Message;

				// Feedback
				Debug.LogError (aError);
			}

			// Request finished, without exceptions: an HTTP error status fails it too
			else {
				mStatus								= aQuery.response.status;
				if (mStatus >= 400) {
					aError		= LocalizationManager.GetString (EString.str_network_error);
				}
			}

		}
		
		// No network access
		else {
			aError		= LocalizationManager.GetString (EString.str_network_reachability_error);
		}

		
			// Report any error back to the initial pinger
		if (OnChangePassword != null) {
			OnChangePassword (mStatus, aError);
		}
	}
	#endregion

	#region helpers

	/// <summary>
	/// Parses the user data.
	/// </summary>
	/// <param name="aData">A data.</param>
	private void ParseUserData (string aData) {
		// deserialize according to results
		Dictionary<string, object> aResultDictionary = Json.Deserialize (aData) as Dictionary<string,object>;

				// Save Results
		UserManager.Instance.UserData.Id							= (long) aResultDictionary["id"];
		UserManager.Instance.UserData.Email							= (string) aResultDictionary["email"];
		UserManager.Instance.UserData.Activated						= (bool) aResultDictionary["activated"];

		
			// Set profile informations
		Dictionary<string, object>			aProfileDictionary					= (Dictionary<string, object>) aResultDictionary["profile"];																	
		UserManager.Instance.UserData.FirstName						= (string) aProfileDictionary["firstName"];
		UserManager.Instance.UserData.LastName						= (string) aProfileDictionary["lastName"];
		UserManager.Instance.UserData.Gender						= (string) aProfileDictionary["gender"];
		UserManager.Instance.UserData.Address						= (string) aProfileDictionary["address"];
		// The server's "province" field holds the app's City, matching the key
		// CreateUserDataDictionary sends.
		UserManager.Instance.UserData.City							= (string) aProfileDictionary["province"];
		UserManager.Instance.UserData.PostalCode					= (string) aProfileDictionary["postalCode"];
		UserManager.Instance.UserData.PicturesAuthorization			= (bool) aProfileDictionary["usePicturesAuthorization"];
		UserManager.Instance.UserData.DateCreated					= (long) aResultDictionary["dateCreated"];		
		// Null until the account is activated.
		UserManager.Instance.UserData.DateActivated					= (long?) aResultDictionary["dateActivated"];		
	}

	/// <summary>
	/// Creates the user creation data dictionary.
	/// </summary>
	/// <returns>The user creation data dictionary.</returns>
	private Dictionary<string, object> CreateUserCreationDataDictionary (AccountInfo aAccountInfo) {

		Dictionary<string, object>		aData			= CreateUserDataDictionary (aAccountInfo);



				// Set unique bits
		((Dictionary<string, object>) aData["profile"])["usePicturesAuthorization"] = false; 
		// Seconds since the Unix epoch in UTC cast to int, for example about 1.7e9 today; the cast
		// overflows after 2038.
		aData["dateCreated"] = (int) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;		
		// A new account has no activation date, so the value sent is JSON null.
		aData["dateActivated"] = null;		
	
		return aData;											

	}

	/// <summary>
	/// Creates the user data dictionary.
	/// </summary>
	/// <returns>The user data dictionary.</returns>
	private Dictionary<string,object>	CreateUserDataDictionary (AccountInfo aAccountInfo) {

		// Create structure
		Dictionary<string, object>		aData				= new Dictionary<string, object> ();
		aData.Add ("email", aAccountInfo.mEmail); 
				
				// Create structure
		Dictionary<string, object>		aProfile			= new Dictionary<string,object> ();
		aProfile.Add ("firstName", aAccountInfo.mFirstName);
		aProfile.Add ("lastName", aAccountInfo.mLastName);
		aProfile.Add ("gender", aAccountInfo.mGender);
		aProfile.Add ("address", aAccountInfo.mAddress);
		aProfile.Add ("province", aAccountInfo.mCity);
		aProfile.Add ("postalCode", aAccountInfo.mPostalCode);
		// Taken from the current UserData, so an account update keeps the stored picture
		// authorization; creation then sets it to false.
		aProfile.Add ("usePicturesAuthorization", UserManager.Instance.UserData.PicturesAuthorization); 
		
						// Add profile
		aData.Add ("profile", aProfile);
		
						// Save these, to be consistent
		aData.Add ("dateCreated", UserManager.Instance.UserData.DateCreated);		
		// Both dates echo what was last parsed, so an update sends back the server's own values.
		aData.Add ("dateActivated", UserManager.Instance.UserData.DateActivated);		
		

		
		return aData;											

	}
	#endregion

}
