// Stand-in for the outside sign-in and sharing service.
// A plain stand-in: the user named by the environment variable FB_USER logs in; without it, logins are cancelled.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	public interface IAppLinkResult : IResult
	{
		string Url { get; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; set; }

		public string UserId { get; set; }
		public IEnumerable<string> Permissions { get; set; }
	}

	internal class FbResult : ILoginResult, IGraphResult, IShareResult, IAppLinkResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
		public AccessToken AccessToken { get; set; }
		public string Url { get; set; }
	}

	public static class FB
	{
		private static string userName;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		/// <summary>
		/// Initialization always succeeds here, and onHideUnity is never called.
		/// </summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> perms, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(perms, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> perms, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(perms, callback);
		}

		private static void LogIn(IEnumerable<string> perms, FacebookDelegate<ILoginResult> callback)
		{
			string name = Environment.GetEnvironmentVariable("FB_USER");
			FbResult result = new FbResult();
			if (string.IsNullOrEmpty(name))
			{
				Console.WriteLine("[facebook] login dialog: cancelled");
				result.Cancelled = true;
				result.RawResult = "{\"cancelled\":true}";
			}
			else
			{
				string id = "user-" + name.ToLowerInvariant().Replace(' ', '-');
				userName = name;
				IsLoggedIn = true;
				AccessToken.CurrentAccessToken = new AccessToken { UserId = id, Permissions = new List<string>(perms) };
				Console.WriteLine("[facebook] login dialog: " + name + " logged in");
				result.AccessToken = AccessToken.CurrentAccessToken;
				result.RawResult = "{\"user_id\":\"" + id + "\"}";
			}
			callback?.Invoke(result);
		}

		/// <summary>
		/// Only the name query is answered; any other Graph query gets an error in this stub, where
		/// the Graph API would serve it.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			FbResult result = new FbResult();
			if (!IsLoggedIn)
			{
				result.Error = "not logged in";
			}
			else if (query == "me?fields=name")
			{
				result.ResultDictionary["name"] = userName;
				result.RawResult = "{\"name\":\"" + userName + "\"}";
			}
			else
			{
				result.Error = "unsupported query: " + query;
			}
			callback?.Invoke(result);
		}

		/// <summary>
		/// Every feed share reports a post, never a cancel, and toId, picture and mediaSource are
		/// ignored.
		/// </summary>
		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
		{
			Console.WriteLine("[facebook] feed share: " + linkName + " | " + linkCaption + " | " + link);
			callback?.Invoke(new FbResult { RawResult = "{\"posted\":true}" });
		}

		// Test hook: logs out and forgets the token.
		internal static void Reset()
		{
			IsLoggedIn = false;
			userName = null;
			AccessToken.CurrentAccessToken = null;
		}
	}
}
