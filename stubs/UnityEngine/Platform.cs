// Stand-in for the Unity engine (a host program that cannot be had here): input, the device's
// services, saved preferences, web requests, scene management and the UI components. What the
// player would see outside the scene prints one line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using UnityEngine.Events;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 deltaPosition;
		public Vector2 position;
	}

	// Returns what the host handed in for this frame.
	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
		// The arrow keys down this frame: Horizontal is right less left, Vertical up less down.
		public static float GetAxis(string axisName)
		{
			bool horizontal = axisName == "Horizontal";
			return (Engine.keys.Contains(horizontal ? KeyCode.RightArrow : KeyCode.UpArrow) ? 1 : 0)
				- (Engine.keys.Contains(horizontal ? KeyCode.LeftArrow : KeyCode.DownArrow) ? 1 : 0);
		}
		public static int touchCount { get { return Engine.touches.Length; } }
		public static Touch[] touches { get { return (Touch[])Engine.touches.Clone(); } }
	}

	public enum TouchScreenKeyboardType { Default }

	// The on-screen keyboard: the host sets text and done when the player types.
	public class TouchScreenKeyboard
	{
		public string text;
		public bool done;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			Console.WriteLine("[keyboard] " + textPlaceholder);
			Engine.keyboard = new TouchScreenKeyboard { text = text };
			return Engine.keyboard;
		}
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; }

		public static void Quit() { Engine.HasQuit = true; }
		public static void OpenURL(string url) { Console.WriteLine("[browser] " + url); }
	}

	public static class Handheld
	{
		public static void Vibrate() { Console.WriteLine("[vibrate]"); }
	}

	public static class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	// Kept in the file that the PLAYERPREFS setting names, as a device keeps them between runs;
	// without it they last for the run only.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();

		static PlayerPrefs() { Load(); }

		internal static void Load()
		{
			values.Clear();
			string file = Environment.GetEnvironmentVariable("PLAYERPREFS");
			if (!string.IsNullOrEmpty(file) && File.Exists(file))
			{
				foreach (string line in File.ReadAllLines(file))
				{
					string[] parts = line.Split('\t');
					string value = Uri.UnescapeDataString(parts[2]);
					values[parts[1]] = parts[0] == "i" ? int.Parse(value) : parts[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
				}
			}
		}

		public static void Save()
		{
			string file = Environment.GetEnvironmentVariable("PLAYERPREFS");
			if (!string.IsNullOrEmpty(file))
			{
				List<string> lines = new List<string>();
				foreach (KeyValuePair<string, object> pair in values)
				{
					string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
					lines.Add(type + "\t" + pair.Key + "\t" + Uri.EscapeDataString(Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
				}
				File.WriteAllLines(file, lines);
			}
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }

		public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}

	// A real HTTP GET, finished before the constructor returns.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public WWW(string url)
		{
			this.url = url;
			try
			{
				using (HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult())
				{
					text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
					if (!response.IsSuccessStatusCode)
					{
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				text = string.Empty;
				error = e.Message;
			}
		}

		public string url { get; private set; }
		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	// Scenes are the builders the host registered (Engine.AddScene), in build order; a load
	// happens at the end of the frame in which it is asked.
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.RequestLoad(Engine.SceneIndex(sceneName)); }
		public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(sceneBuildIndex); }

		public static Scene GetActiveScene()
		{
			return new Scene { name = Engine.SceneName(Engine.activeScene), buildIndex = Engine.activeScene };
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
			{
				call();
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}
}
