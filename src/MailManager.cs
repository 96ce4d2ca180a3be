using System;
using System.Collections;
using System.Net.Mail;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Sends the forgot password and signup mails to the user's email, with the user id and the token
/// the server gave. The SMTP server is set by SMTP_HOST and SMTP_PORT (localhost:25 else).
/// </summary>
public class MailManager : MonoBehaviour
{
	private const string FROM = "noreply@toystore.example";
	
	/// <summary>
	/// Called on the frame loop once a mail is sent: null on success, else the error text.
	/// </summary>
	public event Action<string> OnMailSent;
	
	private static MailManager mInstance = null;
	
	void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this;
		}
		else
		{
			Debug.LogError("There is already another instance of the MailManager in the scene");
		}
	}
	
	public static MailManager Instance
	{
		get
		{
			return mInstance;
		}
	}
	
	public void SendMail_ForgotPassword()
	{
		UserData userData = UserManager.Instance.UserData;
		StartCoroutine(SendMail(LocalizationManager.GetString(EString.str_forgot_password_title),
		                        "User: " + userData.Id + "\nToken: " + userData.ChangePasswordToken));
	}
	
	public void SendMail_Signup()
	{
		UserData userData = UserManager.Instance.UserData;
		StartCoroutine(SendMail(LocalizationManager.GetString(EString.str_signup_title),
		                        "User: " + userData.Id + "\nToken: " + userData.UserActivationToken));
	}
	
	private IEnumerator SendMail(string aSubject, string aBody)
	{
		Task task = Send(new MailMessage(FROM, UserManager.Instance.UserData.Email, aSubject, aBody));
		
		while (!task.IsCompleted)
		{
			yield return null;
		}
		
		if (task.IsFaulted)
		{
			Debug.LogError(task.Exception.GetBaseException().Message);
		}
		
		if (OnMailSent != null)
		{
			OnMailSent(task.IsFaulted ? LocalizationManager.GetString(EString.str_network_forgot_password_mail_send_error_message) : null);
		}
	}
	
	private static async Task Send(MailMessage aMessage)
	{
		string host = Environment.GetEnvironmentVariable("SMTP_HOST");
		string port = Environment.GetEnvironmentVariable("SMTP_PORT");
		
		using (SmtpClient client = new SmtpClient(string.IsNullOrEmpty(host) ? "localhost" : host, string.IsNullOrEmpty(port) ? 25 : int.Parse(port)))
		{
			await client.SendMailAsync(aMessage);
		}
	}
}
