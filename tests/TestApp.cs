using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The server replacement and the app's scene, started once for all the tests in this process;
/// the app is driven through its console commands.
/// </summary>
public static class TestApp
{
	public static readonly Server Server;

	static TestApp()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
		Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int smtpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		Server = Server.Start(new[] { "--urls", "http://127.0.0.1:0" }, smtpPort);
		Environment.SetEnvironmentVariable("APP_SERVER_URL", Server.App.Urls.First());
		Environment.SetEnvironmentVariable("SMTP_HOST", "127.0.0.1");
		Environment.SetEnvironmentVariable("SMTP_PORT", smtpPort.ToString());
		Scene.Build(true);
		Engine.RunFrames(3f);
	}

	/// <summary>
	/// Back at the login screen, logged out, in English, online, with nothing over it; then runs
	/// the commands and gives the last view.
	/// </summary>
	public static string Start(params string[] aCommands)
	{
		UIManager.Instance.mPopups[(int)EPopupScreenType.ONE_BUTTON].gameObject.SetActive(false);
		LocalizationManager.CurrentLanguage = ELanguage.English;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		UserManager.Instance.LoggedIn = false;
		UIManager.Instance.Load(EScreenType.LOGIN, ETransitionType.NONE);
		return Run(aCommands);
	}

	public static string Run(params string[] aCommands)
	{
		string view = AppConsole.View();
		foreach (string command in aCommands)
		{
			view = AppConsole.Run(command);
		}
		return view;
	}

	public static string Login(string aEmail, string aPassword)
	{
		return Start("click Login", "type Email " + aEmail, "type Password " + aPassword, "click Login");
	}

	/// <summary>
	/// A new account made on the debug screen and activated with aPassword; the view is then the
	/// activation screen.
	/// </summary>
	public static string CreateActivatedUser(string aEmail, string aPassword)
	{
		Start("click Debug", "click Creation", "type FirstName Carl", "type Email " + aEmail, "click CreateUser", "click Ok", "click Back");
		return Run("click Activation", "type Email " + aEmail, "type Password " + aPassword, "click Confirm");
	}

	public static T Screen<T>(EScreenType aScreen) where T : Manager
	{
		return (T)UIManager.Instance.mScreens[(int)aScreen];
	}

	/// <summary>
	/// What aAction prints on the standard output.
	/// </summary>
	public static string Output(Action aAction)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			aAction();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	/// <summary>
	/// Starts the app as a user does, with its own process, device language and data folder, and
	/// gives what it prints for the commands.
	/// </summary>
	public static string StartProcess(string aDataPath, string aLang, params string[] aCommands)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(AppConsole).Assembly.Location)
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		start.Environment["LANG"] = aLang;
		start.Environment["PERSISTENT_DATA_PATH"] = aDataPath;
		using (Process app = Process.Start(start))
		{
			app.StandardInput.Write(string.Join("\n", aCommands.Append("quit")) + "\n");
			app.StandardInput.Close();
			app.ErrorDataReceived += (sender, e) => { };
			app.BeginErrorReadLine();
			string output = app.StandardOutput.ReadToEnd();
			app.WaitForExit();
			return output;
		}
	}

	public static string NewEmail()
	{
		return "user" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
	}
}
