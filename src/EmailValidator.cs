using System.Text.RegularExpressions;

public static class EmailValidator
{
	// A name, an @, and a domain holding at least one dot; no spaces.
	private static readonly Regex mEmail = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$");
	
	public static bool IsEmail(string aEmail)
	{
		return aEmail != null && mEmail.IsMatch(aEmail);
	}
}
