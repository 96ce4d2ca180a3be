using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

// Used to save and load game data
public static class SaveManager
{
	private const string PROJECT_NAME = "TaltatorAR";

	/// <summary>
	/// Init runs its body once; later calls do not reload the file or reset the language.
	/// </summary>
	private static bool mIsInitialized = false;
	private static SaveData mSaveData = null;

	//=====================================================================================
	// Public Functions

	// Set up
	public static void Init()
	{
		if( !mIsInitialized )
		{
			mIsInitialized = true;

			// Load File
			LoadSaveData();

			// Set language
			LocalizationManager.CurrentLanguage = mSaveData.Language;
		}
	}

	//=====================================================================================
	// Other Functions
	
	private static void LoadSaveData()
	{
		try
		{
			Load();
		}
		catch(Exception er)
		{
			Debug.LogError( "SaveManager LoadSaveData: Unable to open save file! " + er.Message );
		}
		finally
		{
			// Create new structure if file is corrupted or doesn't exist
			if(mSaveData == null)
			{
				// A missing or unreadable file falls back to defaults from the device language.
				mSaveData = new SaveData();
			}
		}
	}

	//=====================================================================================
	// Serialization and Deserialization

	private static void Load()
	{
		// Load and Save must build the same file name and path.
		string fileName = PROJECT_NAME + ".save";
		string filePath = Application.persistentDataPath + "/" + fileName;

		// Does file exist?
		if(File.Exists( filePath ))
		{
			// Open file
			Stream stream = null;

			try
			{
				stream = File.Open( filePath, FileMode.Open );
			}
			catch(IOException er)
			{
				// Rethrown, so LoadSaveData logs the error and its finally supplies default data.
				throw er; // Will go to catch, then finally block
			}

			try
			{
				BinaryFormatter bFormatter = new BinaryFormatter();
				bFormatter.Binder = new VersionDeserializationBinder();

				mSaveData = (SaveData)bFormatter.Deserialize( stream );

				Debug.Log("SaveManager Load: File " + fileName + " successfully loaded!");
			}
			catch
			{
				throw; // Will go to finally block
			}
			finally
			{
				// The stream is closed even when deserialization fails.
				stream.Close();
			}
		}
		else
		{
			Debug.LogError("SaveManager Load: File " + fileName + " doesn't exist. Returning empty data!");
		}
	}

	public static void Save()
	{
		// Sets the MONO_REFLECTION_SERIALIZER environment variable before serializing.
		System.Environment.SetEnvironmentVariable( "MONO_REFLECTION_SERIALIZER", "yes" );

		string fileName = PROJECT_NAME + ".save";
		string filePath = Application.persistentDataPath + "/" + fileName;

		// Open or create new file
		Stream stream = null;

		try
		{
			// Create truncates any existing file; Save lets IO errors reach the caller.
			stream = File.Open( filePath, FileMode.Create );
		}
		catch(IOException er)
		{
			throw er; // Will go to catch, then finally block
		}
		
		try
		{
			BinaryFormatter bFormatter = new BinaryFormatter();
			bFormatter.Binder = new VersionDeserializationBinder();

			bFormatter.Serialize( stream, mSaveData );

			Debug.Log("SaveManager Save: File " + fileName + " successfully created!");
		}
		catch
		{
			throw; // Will go to finally block
		}
		finally
		{
			stream.Close();
		}
	}
}

public sealed class VersionDeserializationBinder : SerializationBinder
{
	public override Type BindToType(string assemblyName, string typeName)
	{
		if ( !string.IsNullOrEmpty( assemblyName ) && !string.IsNullOrEmpty( typeName ) )
		{
			Type typeToDeserialize = null;

			// Get asmb
			assemblyName = Assembly.GetExecutingAssembly().FullName;

			// Get type
			typeToDeserialize = Type.GetType( String.Format( "{0}, {1}", typeName, assemblyName ) );

			return typeToDeserialize;
		}
		
		// Empty assembly or type names give null.
		return null;
	}
}
