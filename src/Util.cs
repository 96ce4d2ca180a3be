public static class Util
{
	/// <summary>
	/// Keeps a password field masked: aPassword gets the characters typed after the stars, or
	/// loses those deleted, and the field shows one '*' a character.
	/// </summary>
	public static void ChangePassword(ref UIInput aInput, ref string aPassword)
	{
		string shown = aInput.value;
		
		if (shown.Length > aPassword.Length)
		{
			aPassword += shown.Substring(aPassword.Length);
		}
		else
		{
			aPassword = aPassword.Substring(0, shown.Length);
		}
		
		aInput.value = new string('*', aPassword.Length);
	}
}
