// Stand-in for the Facebook SDK's Facebook.Unity.FB and its result types: only what the game calls. Log-in answers for the one
// local player of Facebook/facebook.json; graph calls and app requests answer from FacebookGraph. Callbacks run synchronously.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result);

	public enum HttpMethod
	{
		GET,
		DELETE,
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface IGraphResult : IResult
	{
		IDictionary<string, object> ResultDictionary { get; }
		Texture2D Texture { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	internal class FacebookResult : IGraphResult, ILoginResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public Texture2D Texture { get; set; }
	}

	public static class FB
	{
		public static bool IsLoggedIn { get; private set; }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			IsLoggedIn = true;
			if (callback != null)
			{
				callback(new FacebookResult());
			}
		}

		// Answers the graph query (me, me/friends, <user>/apprequests, <user>/picture, DELETE <request id>).
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
		{
			FacebookResult result = IsLoggedIn
				? FacebookGraph.Answer(query, method)
				: new FacebookResult { Error = "Not logged in." };
			if (callback != null)
			{
				callback(result);
			}
		}

		// Sends a request from the player: to the given ids, or, with none given, to the friends the filters offer
		// (every friend in the data file uses the app, so "app_non_users" offers nobody). Kept in the requests file.
		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title)
		{
			if (IsLoggedIn)
			{
				FacebookGraph.SendRequest(message, to, filters, excludeIds, maxRecipients, data, title);
			}
		}
	}
}
