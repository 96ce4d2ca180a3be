// Replacement for the app's server: the REST calls NetworkManager makes, kept in memory and seeded
// from seed.json, and the pictures' images. The same program runs netDumbster as the stand-in for
// the mail server and prints each mail it receives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using netDumbster.smtp;

public class Server
{
	private readonly object mLock = new object();
	private readonly List<JsonObject> mUsers = new List<JsonObject>();
	private readonly HashSet<string> mBearerTokens = new HashSet<string>();
	private readonly HashSet<string> mLogTokens = new HashSet<string>();
	// Activation and reset tokens, each with the user it was made for
	private readonly Dictionary<string, long> mActivationTokens = new Dictionary<string, long>();
	private readonly Dictionary<string, long> mResetTokens = new Dictionary<string, long>();

	public WebApplication App { get; private set; }
	public SimpleSmtpServer Smtp { get; private set; }

	/// <summary>
	/// Starts the web server (args: --urls http://127.0.0.1:PORT) and the mail server on aSmtpPort.
	/// </summary>
	public static Server Start(string[] aArgs, int aSmtpPort)
	{
		Server server = new Server();
		string folder = AppContext.BaseDirectory;
		foreach (JsonNode user in JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "seed.json")))["users"].AsArray())
			server.mUsers.Add(user.DeepClone().AsObject());

		server.Smtp = Configuration.Configure().WithAddress(IPAddress.Loopback).WithPort(aSmtpPort).Build();
		server.Smtp.MessageReceived += (sender, e) => Console.WriteLine("MAIL to " + string.Join(", ", e.Message.ToAddresses.Select(a => a.Address))
			+ " | " + e.Message.Subject + " | " + e.Message.MessageParts[0].BodyData.Trim().Replace("\r\n", " / ").Replace("\n", " / "));

		WebApplicationBuilder builder = WebApplication.CreateBuilder(aArgs);
		builder.Logging.ClearProviders();
		server.App = builder.Build();
		server.Map(server.App, Path.Combine(folder, "images"));
		server.App.StartAsync().GetAwaiter().GetResult();
		return server;
	}

	public static void Main(string[] aArgs)
	{
		string port = Environment.GetEnvironmentVariable("SMTP_PORT");
		Server server = Start(aArgs, string.IsNullOrEmpty(port) ? 2525 : int.Parse(port));
		Console.WriteLine("App server on " + string.Join(", ", server.App.Urls) + ", mail server on port " + server.Smtp.Configuration.Port);
		server.App.WaitForShutdown();
	}

	/// <summary>
	/// The user with this email or id, null when there is none.
	/// </summary>
	public JsonObject FindUser(string aEmail, long aId = -1)
	{
		lock (mLock)
			return mUsers.FirstOrDefault(u => (string)u["email"] == aEmail || (long)u["id"] == aId);
	}

	private void Map(WebApplication aApp, string aImages)
	{
		aApp.Use(async (context, next) =>
		{
			await next();
			Console.WriteLine(context.Request.Method + " " + context.Request.Path + context.Request.QueryString + " -> " + context.Response.StatusCode);
		});

		aApp.MapPost("/rest/token/", (HttpContext c) =>
			c.Request.Headers.ContainsKey("WWW-Authenticate") ? Token(mBearerTokens) : Error(401, "missing application secret"));

		aApp.MapPost("/rest/login/", async (HttpContext c) =>
		{
			IFormCollection form = await c.Request.ReadFormAsync();
			JsonObject user = FindUser(form["email"]);
			if (user == null)
				return Error(404, "unknown email");
			if ((string)user["password"] != form["password"])
				return Error(401, "wrong password");
			return Token(mLogTokens);
		});

		aApp.MapPost("/rest/logout/", (HttpContext c) =>
		{
			lock (mLock)
				return mLogTokens.Remove(c.Request.Headers.Authorization) ? Results.Json(new { }) : Error(401, "not logged in");
		});

		aApp.MapGet("/rest/users/query/", (HttpContext c, string email) => WithBearer(c, () =>
		{
			JsonObject user = FindUser(email);
			return user == null ? Error(404, "unknown email") : Describe(user);
		}));

		aApp.MapGet("/rest/pictures/query/", (HttpContext c, string email) => WithBearer(c, () =>
		{
			JsonObject user = FindUser(email);
			if (user == null)
				return Error(404, "unknown email");
			string host = c.Request.Scheme + "://" + c.Request.Host + "/images/";
			JsonArray pictures = new JsonArray();
			foreach (JsonNode picture in user["pictures"].AsArray())
			{
				JsonObject entry = picture.DeepClone().AsObject();
				entry["servingUrl"] = host + (string)entry["file"];
				entry["owner"] = email;
				entry.Remove("file");
				pictures.Add(entry);
			}
			return Results.Text(pictures.ToJsonString(), "application/json");
		}));

		aApp.MapGet("/images/{file}", (string file) =>
		{
			string path = Path.Combine(aImages, Path.GetFileName(file));
			return File.Exists(path) ? Results.File(path, "image/png") : Results.NotFound();
		});

		aApp.MapPost("/rest/users/", (HttpContext c) => WithBearer(c, () =>
		{
			JsonObject body = ReadJson(c);
			lock (mLock)
			{
				if (FindUser((string)body["email"]) != null)
					return Error(409, "email already used");
				JsonObject user = new JsonObject
				{
					["id"] = mUsers.Max(u => (long)u["id"]) + 1,
					["email"] = (string)body["email"],
					["password"] = null,
					["activated"] = false,
					["profile"] = body["profile"].DeepClone(),
					["dateCreated"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
					["dateActivated"] = null,
					["pictures"] = new JsonArray(),
				};
				mUsers.Add(user);
				return Describe(user);
			}
		}));

		aApp.MapPut("/rest/users/{id:long}", (HttpContext c, long id) => WithBearer(c, () =>
		{
			JsonObject body = ReadJson(c);
			lock (mLock)
			{
				JsonObject user = FindUser(null, id);
				if (user == null)
					return Error(404, "unknown user");
				JsonObject other = FindUser((string)body["email"]);
				if (other != null && other != user)
					return Error(409, "email already used");
				user["email"] = (string)body["email"];
				user["profile"] = body["profile"].DeepClone();
				return Describe(user);
			}
		}));

		MapTokenChange(aApp, "/rest/users/{id:long}/activate/", mActivationTokens, true);
		MapTokenChange(aApp, "/rest/users/{id:long}/resetpassword/", mResetTokens, false);
	}

	/// <summary>
	/// POST (bearer) gives a token for the user as plain text; PUT with that token as Authorization
	/// sets the form's password, and activates the user when aActivates.
	/// </summary>
	private void MapTokenChange(WebApplication aApp, string aPath, Dictionary<string, long> aTokens, bool aActivates)
	{
		aApp.MapPost(aPath, (HttpContext c, long id) => WithBearer(c, () =>
		{
			if (FindUser(null, id) == null)
				return Error(404, "unknown user");
			string token = Guid.NewGuid().ToString("N");
			lock (mLock)
				aTokens[token] = id;
			return Results.Text(token);
		}));

		aApp.MapPut(aPath, async (HttpContext c, long id) =>
		{
			IFormCollection form = await c.Request.ReadFormAsync();
			lock (mLock)
			{
				long owner;
				if (!aTokens.TryGetValue(c.Request.Headers.Authorization.ToString(), out owner) || owner != id)
					return Error(401, "invalid token");
				aTokens.Remove(c.Request.Headers.Authorization);
				JsonObject user = FindUser(null, id);
				user["password"] = (string)form["password"];
				if (aActivates)
				{
					user["activated"] = true;
					user["dateActivated"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				}
				return Results.Text(string.Empty);
			}
		});
	}

	private IResult WithBearer(HttpContext aContext, Func<IResult> aAction)
	{
		bool known;
		lock (mLock)
			known = mBearerTokens.Contains(aContext.Request.Headers.Authorization.ToString());
		return known ? aAction() : Error(401, "invalid bearer token");
	}

	private IResult Token(HashSet<string> aTokens)
	{
		string token = Guid.NewGuid().ToString("N");
		lock (mLock)
			aTokens.Add(token);
		return Results.Json(new { token });
	}

	private static IResult Error(int aStatus, string aMessage)
	{
		return Results.Json(new { error = aMessage }, statusCode: aStatus);
	}

	private static JsonObject ReadJson(HttpContext aContext)
	{
		using (StreamReader reader = new StreamReader(aContext.Request.Body))
			return JsonNode.Parse(reader.ReadToEndAsync().GetAwaiter().GetResult()).AsObject();
	}

	/// <summary>
	/// The user as the app reads it: without the password and the pictures.
	/// </summary>
	private static IResult Describe(JsonObject aUser)
	{
		JsonObject user = aUser.DeepClone().AsObject();
		user.Remove("password");
		user.Remove("pictures");
		return Results.Text(user.ToJsonString(), "application/json");
	}
}
