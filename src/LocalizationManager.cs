using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The texts of the app in the current language, read from Resources/Strings: a line a key, then
/// the English and the French text, separated by tabs. A language without a text uses English.
/// </summary>
public static class LocalizationManager
{
	private const string STRINGS_FILE = "Strings";
	
	private static ELanguage mCurrentLanguage = ELanguage.English;
	private static Dictionary<string, string[]> mStrings = null;
	
	public static ELanguage CurrentLanguage
	{
		get
		{
			return mCurrentLanguage;
		}
		set
		{
			mCurrentLanguage = value;
		}
	}
	
	public static string CurrentLanguageAsShortString
	{
		get
		{
			switch (mCurrentLanguage)
			{
			case ELanguage.French:
				return "fr";
			case ELanguage.Italian:
				return "it";
			case ELanguage.German:
				return "de";
			case ELanguage.Spanish:
				return "es";
			default:
				return "en";
			}
		}
	}
	
	public static string GetString(EString aKey)
	{
		return GetString(aKey.ToString());
	}
	
	/// <summary>
	/// An unknown key gives the key itself.
	/// </summary>
	public static string GetString(string aKey)
	{
		if (mStrings == null)
		{
			Load();
		}
		
		string[] texts;
		if (!mStrings.TryGetValue(aKey, out texts))
		{
			return aKey;
		}
		
		int column = (int)mCurrentLanguage;
		if (column < texts.Length && !string.IsNullOrEmpty(texts[column]))
		{
			return texts[column];
		}
		return texts[(int)ELanguage.English];
	}
	
	private static void Load()
	{
		mStrings = new Dictionary<string, string[]>();
		TextAsset file = Resources.Load(STRINGS_FILE) as TextAsset;
		
		foreach (string line in file.text.Split('\n'))
		{
			string[] columns = line.TrimEnd('\r').Split('\t');
			if (columns.Length > 1)
			{
				mStrings[columns[0]] = columns[1..];
			}
		}
	}
}
