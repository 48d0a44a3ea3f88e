// The host's part of the engine: it registers the scenes, applies the settings and turns the
// player's typed commands into frames and input. The tests drive the game through it too.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
	static readonly string[] urls = { "addScoreURL", "highscoreURL", "codesURL", "codeUsedURL", "socialCodesURL", "socialCodeUsedURL" };
	static bool registered;

	// A fresh start of the game: the scenes in build order, the settings, then scene Menu.
	public static void Start()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		if (!registered)
		{
			registered = true;
			Engine.AddScene("Menu", MenuScene.Build);
			Engine.AddScene("Loading", () => { Build.Obj("LoadingScreen"); UnityEngine.SceneManagement.SceneManager.LoadScene("game"); });
			Engine.AddScene("game", GameScene.Build);
			Engine.AddScene("Story", () => Build.Obj("StoryScreen"));

			// The six server URLs keep their paths on the SCORE_SERVER setting's host.
			string server = Environment.GetEnvironmentVariable("SCORE_SERVER");
			server = string.IsNullOrEmpty(server) ? "http://127.0.0.1:5080" : server.TrimEnd('/');
			foreach (string url in urls)
			{
				FieldInfo field = typeof(ProjectManager).GetField(url);
				string value = (string)field.GetValue(null);
				field.SetValue(null, server + value.Substring(value.IndexOf('/', value.IndexOf("//") + 2)));
			}
			Chartboost.reward = ProjectManager.collectedCoinsReward;
		}
		Engine.Reset();
		Engine.LoadScene("Menu");
	}

	// Runs one command line; false once the game has quit or was told to.
	public static bool Run(string line)
	{
		string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : string.Empty;
		string rest = line.Trim().Length > verb.Length ? line.Trim().Substring(verb.Length + 1) : string.Empty;
		try
		{
			switch (verb)
			{
				case "":
					break;
				case "quit":
					return false;
				case "wait":
					Engine.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "click":
					Click(words[1], words.Length > 2 ? words[2] : null);
					break;
				case "key":
					Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
					break;
				case "touch":
					Engine.MoveTouch(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
					break;
				case "type":
					if (!Engine.Type(rest))
					{
						Console.WriteLine("no keyboard is open");
					}
					break;
				case "hit":
				case "enter":
					Contact(words[1], words[2], verb == "enter");
					break;
				case "screen":
					Console.Write(Screen());
					break;
				default:
					Console.WriteLine("unknown command: " + verb);
					break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			Console.WriteLine("bad command: " + line.Trim());
		}
		return !Engine.HasQuit;
	}

	// A button press: the public method of the first component of that class on an active object,
	// or of the game object of that name (active or not); the argument picks the overload.
	static void Click(string target, string arg)
	{
		int dot = target.LastIndexOf('.');
		string name = target.Substring(0, dot), method = target.Substring(dot + 1);
		object obj = Engine.Objects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Component>())
			.FirstOrDefault(c => c.GetType().Name == name);
		obj = obj ?? Engine.Objects().FirstOrDefault(go => go.name == name);
		if (obj == null)
		{
			Console.WriteLine("no active " + name);
			return;
		}
		foreach (MethodInfo m in obj.GetType().GetMethods().Where(m => m.Name == method))
		{
			ParameterInfo[] parameters = m.GetParameters();
			object value = null;
			if (parameters.Length == (arg == null ? 0 : 1) && (arg == null || TryConvert(arg, parameters[0].ParameterType, out value)))
			{
				object[] args = arg == null ? new object[0] : new object[] { value };
				Engine.Run(() => m.Invoke(obj, args));
				return;
			}
		}
		Console.WriteLine((obj is GameObject ? "no active component " + name + " and no object method " : "no method ") + target + (arg == null ? "()" : "(" + arg + ")"));
	}

	static bool TryConvert(string arg, Type type, out object value)
	{
		value = null;
		try
		{
			value = Convert(arg, type);
			return value != null;
		}
		catch (FormatException)
		{
			return false;
		}
	}

	static object Convert(string arg, Type type)
	{
		if (type == typeof(int))
		{
			return int.Parse(arg, CultureInfo.InvariantCulture);
		}
		if (type == typeof(float))
		{
			return float.Parse(arg, CultureInfo.InvariantCulture);
		}
		if (type == typeof(bool))
		{
			return bool.Parse(arg);
		}
		return type == typeof(string) ? arg : null;
	}

	static void Contact(string a, string b, bool trigger)
	{
		GameObject first = GameObject.Find(a), second = GameObject.Find(b);
		if (!first || !second)
		{
			Console.WriteLine("no active " + (!first ? a : b));
		}
		else if (!Engine.Contact(first, second, trigger))
		{
			Console.WriteLine("no contact: a collider is off or the pair is ignored");
		}
	}

	// The renderer's part: the active scene's name and the tree of active objects.
	public static string Screen()
	{
		StringBuilder text = new StringBuilder("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "\n");
		foreach (GameObject go in Engine.Objects().Where(go => go.transform.parent is null))
		{
			Tree(go.transform, 0, text);
		}
		return text.ToString();
	}

	static void Tree(Transform t, int depth, StringBuilder text)
	{
		if (t.gameObject.activeSelf)
		{
			Text label = t.GetComponent<Text>();
			text.Append(new string(' ', 2 * depth) + t.name + (label ? " \"" + label.text + "\"" : string.Empty) + "\n");
			foreach (Transform child in t)
			{
				Tree(child, depth + 1, text);
			}
		}
	}
}
