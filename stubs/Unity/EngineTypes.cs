// Stand-in for the game engine's small types and services (UnityEngine): logging, the device,
// maths, materials, textures and resources. Only what the app's scripts and its start call.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object aMessage)
		{
			Console.Error.WriteLine(aMessage);
		}

		public static void LogError(object aMessage)
		{
			Console.Error.WriteLine("ERROR: " + aMessage);
		}
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2,
	}

	public enum SystemLanguage
	{
		English,
		French,
		German,
		Italian,
		Spanish,
		Unknown,
	}

	public static class Application
	{
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>
		/// There is no browser: the URL is printed.
		/// </summary>
		public static void OpenURL(string aUrl)
		{
			Console.WriteLine("OpenURL " + aUrl);
		}

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ARApp");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// The device language, read from LANG (fr_FR.UTF-8 is French).
		/// </summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
				string code = lang.Length >= 2 ? lang.Substring(0, 2).ToLowerInvariant() : lang;
				switch (code)
				{
					case "en": return SystemLanguage.English;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "it": return SystemLanguage.Italian;
					case "es": return SystemLanguage.Spanish;
					default: return SystemLanguage.Unknown;
				}
			}
		}
	}

	/// <summary>
	/// A portrait phone screen unless set otherwise.
	/// </summary>
	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
	}

	public static class SystemInfo
	{
		public static int graphicsMemorySize = 1024;
		public static int processorCount = Environment.ProcessorCount;
	}

	public static class Time
	{
		/// <summary>
		/// Seconds since the frame before.
		/// </summary>
		public static float deltaTime
		{
			get { return Engine.DeltaTime; }
		}
	}

	public static class Random
	{
		private static readonly System.Random sRandom = new System.Random();

		/// <summary>
		/// An int from aMin up to aMax, aMax excluded.
		/// </summary>
		public static int Range(int aMin, int aMax)
		{
			return sRandom.Next(aMin, aMax);
		}
	}

	public static class Mathf
	{
		public static float Ceil(float aValue)
		{
			return (float)Math.Ceiling(aValue);
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float aX, float aY)
		{
			x = aX;
			y = aY;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float aX, float aY, float aZ = 0f)
		{
			x = aX;
			y = aY;
			z = aZ;
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float aR, float aG, float aB, float aA)
		{
			r = aR;
			g = aG;
			b = aB;
			a = aA;
		}

		public static Color white
		{
			get { return new Color(1f, 1f, 1f, 1f); }
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	/// <summary>
	/// Draws nothing; it holds the material the object would be drawn with.
	/// </summary>
	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class Texture2D : Object
	{
		private Color[] mPixels;

		public Texture2D(int aWidth, int aHeight)
		{
			width = aWidth;
			height = aHeight;
			mPixels = new Color[aWidth * aHeight];
		}

		public int width { get; private set; }

		public int height { get; private set; }

		public void SetPixel(int aX, int aY, Color aColor)
		{
			mPixels[aY * width + aX] = aColor;
		}

		public void Apply()
		{
			// Nothing is uploaded anywhere: the pixels already hold the changes.
		}

		/// <summary>
		/// Takes a PNG: its size is read from the header and the bytes are kept. Other data is
		/// refused with false.
		/// </summary>
		public bool LoadImage(byte[] aData)
		{
			byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			if (aData == null || aData.Length < 24)
				return false;
			for (int i = 0; i < signature.Length; i++)
			{
				if (aData[i] != signature[i])
					return false;
			}
			width = (aData[16] << 24) | (aData[17] << 16) | (aData[18] << 8) | aData[19];
			height = (aData[20] << 24) | (aData[21] << 16) | (aData[22] << 8) | aData[23];
			mPixels = null;
			Bytes = aData;
			return true;
		}

		public byte[] Bytes { get; private set; }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>
		/// Reads a text file under Resources/ beside the program; aPath has no extension.
		/// </summary>
		public static Object Load(string aPath)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(aPath) ?? string.Empty);
			if (!Directory.Exists(folder))
				return null;
			foreach (string file in Directory.GetFiles(folder, Path.GetFileName(aPath) + ".*"))
				return new TextAsset { name = aPath, text = File.ReadAllText(file) };
			return null;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
