using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

// Data to be saved and loaded
[System.Serializable]
public class SaveData : ISerializable
{
	private ELanguage mLanguage;

	public SaveData()
	{
		SetToDefaultSettings();
	}
	
	// The special constructor is used to deserialize values.
	// Implement this constructor if you implement ISerializable
	private SaveData(SerializationInfo aInfo, StreamingContext aContext) 
	{
		// Only the "Language" entry is read, so a file without it throws and the caller falls back
		// to default settings.
		LoadSerializationInfo( aInfo, aContext );
	}	
	
	// Required implementation of GetObjectData
	public void GetObjectData(SerializationInfo aInfo, StreamingContext aContext)
	{
		if(aInfo == null)
		{
			Debug.LogError("SaveData: Problem saving serialization info!");
			return;
		}

		SaveSerializationInfo( aInfo, aContext );
	}
	
	//=====================================================================================
	// Other Functions

	private void LoadSerializationInfo(SerializationInfo aInfo, StreamingContext aContext)
	{
		mLanguage = (ELanguage)aInfo.GetInt32( "Language" );
	}

	private void SaveSerializationInfo(SerializationInfo aInfo, StreamingContext aContext)
	{
		// Saves the language currently in use, not mLanguage, so a language chosen after loading
		// is the one written.
		aInfo.AddValue( "Language", (int)LocalizationManager.CurrentLanguage );
	}

	//=====================================================================================
	// Properties

	public ELanguage Language
	{
		get{ return mLanguage; }
	}

	public void SetToDefaultSettings()
	{
		// English is default
		// BUT use the device language if it is supported

		switch( Application.systemLanguage )
		{
		case SystemLanguage.English:
			mLanguage = ELanguage.English;
			break;
		case SystemLanguage.French:
			mLanguage = ELanguage.French;
			break;
		default:
			mLanguage = ELanguage.English;
			break;
		}
	}
}
