using System.Collections.Generic;

/// <summary>
/// The user's account as the server gives it, with the tokens of the current requests.
/// </summary>
public class UserData
{
	// Tokens
	public string BearerToken { get; set; }
	public string LogToken { get; set; }
	public string UserActivationToken { get; set; }
	public string ChangePasswordToken { get; set; }
	
	// Account
	public long Id { get; set; }
	public string Email { get; set; }
	public string Password { get; set; }
	public bool Activated { get; set; }
	public long DateCreated { get; set; }
	public long? DateActivated { get; set; }
	
	// Profile
	public string FirstName { get; set; }
	public string LastName { get; set; }
	public string Gender { get; set; }
	public string Address { get; set; }
	public string City { get; set; }
	public string PostalCode { get; set; }
	public bool PicturesAuthorization { get; set; }
	
	public List<PictureData> Pictures { get; set; } = new List<PictureData>();
}
