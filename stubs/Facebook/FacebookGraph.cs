// Stand-in for the Facebook graph service behind Facebook.Unity.FB: the player and friends come from Facebook/facebook.json
// next to the binaries; app requests live in facebook-apprequests.json in the persistent data folder (first filled from the
// data file's pending requests), so requests the game sends or deletes stay so between runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	internal static class FacebookGraph
	{
		private const int DEFAULT_PICTURE_SIZE = 50;

		private static Dictionary<string, object> data;

		private static Dictionary<string, object> Data
		{
			get
			{
				if (data == null)
				{
					string path = Path.Combine(AppContext.BaseDirectory, "Facebook", "facebook.json");
					data = (Dictionary<string, object>)MiniJson.JsonDecode(File.ReadAllText(path));
				}
				return data;
			}
		}

		private static Dictionary<string, object> Player
		{
			get { return (Dictionary<string, object>)Data["player"]; }
		}

		private static List<object> Friends
		{
			get { return (List<object>)Data["friends"]; }
		}

		public static string PlayerId
		{
			get { return (string)Player["id"]; }
		}

		private static string RequestsPath
		{
			get { return Path.Combine(Application.persistentDataPath, "facebook-apprequests.json"); }
		}

		private static List<object> LoadRequests()
		{
			if (!File.Exists(RequestsPath))
			{
				return new List<object>((List<object>)Data["apprequests"]);
			}
			return (List<object>)MiniJson.JsonDecode(File.ReadAllText(RequestsPath));
		}

		private static void SaveRequests(List<object> requests)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(RequestsPath));
			File.WriteAllText(RequestsPath, JsonSerializer.Serialize(requests, new JsonSerializerOptions { WriteIndented = true }));
		}

		public static FacebookResult Answer(string query, HttpMethod method)
		{
			string[] pathAndQuery = query.TrimStart('/').Split('?');
			string[] path = pathAndQuery[0].Split('/');
			Dictionary<string, string> parameters = ParseParameters(pathAndQuery.Length > 1 ? pathAndQuery[1] : string.Empty);
			string user = path[0] == "me" ? PlayerId : path[0];

			if (method == HttpMethod.DELETE && path.Length == 1)
			{
				return DeleteRequest(path[0]);
			}
			if (method == HttpMethod.GET && path.Length == 1 && user == PlayerId)
			{
				return new FacebookResult { ResultDictionary = new Dictionary<string, object>(Player) };
			}
			if (method == HttpMethod.GET && path.Length == 2 && path[1] == "friends" && user == PlayerId)
			{
				return Listing(Friends);
			}
			if (method == HttpMethod.GET && path.Length == 2 && path[1] == "apprequests")
			{
				return Listing(LoadRequests().Where(request => ((List<object>)((Dictionary<string, object>)request)["to"]).Contains(user)).ToList());
			}
			// The texture is a new one of the asked size with no picture in it, whereas the graph
			// service returns the user's profile image. A width or height that is not a number
			// throws here.
			if (method == HttpMethod.GET && path.Length == 2 && path[1] == "picture")
			{
				int width = parameters.TryGetValue("width", out string w) ? int.Parse(w) : DEFAULT_PICTURE_SIZE;
				int height = parameters.TryGetValue("height", out string h) ? int.Parse(h) : DEFAULT_PICTURE_SIZE;
				return new FacebookResult { Texture = new Texture2D(width, height, TextureFormat.RGB24, false) };
			}
			return new FacebookResult { Error = "Unsupported " + method + " request: " + query };
		}

		private static FacebookResult Listing(List<object> items)
		{
			return new FacebookResult { ResultDictionary = new Dictionary<string, object> { { "data", items } } };
		}

		private static Dictionary<string, string> ParseParameters(string queryString)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			foreach (string pair in queryString.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] keyValue = pair.Split('=', 2);
				parameters[Uri.UnescapeDataString(keyValue[0])] = keyValue.Length > 1 ? Uri.UnescapeDataString(keyValue[1]) : string.Empty;
			}
			return parameters;
		}

		private static FacebookResult DeleteRequest(string requestId)
		{
			List<object> requests = LoadRequests();
			int removed = requests.RemoveAll(request => (string)((Dictionary<string, object>)request)["id"] == requestId);
			if (removed == 0)
			{
				return new FacebookResult { Error = "Unknown app request: " + requestId };
			}
			SaveRequests(requests);
			return new FacebookResult { ResultDictionary = new Dictionary<string, object> { { "success", true } } };
		}

		/// <summary>
		/// No dialog is shown: the given ids, or else every friend the filters offer, are taken as
		/// chosen, whereas Facebook's request dialog lets the player pick. Nothing is sent to
		/// Facebook; the request is only added to the requests file, with an id one above the
		/// highest stored.
		/// </summary>
		public static void SendRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title)
		{
			IEnumerable<string> recipients = to;
			if (recipients == null)
			{
				bool appUsersOffered = filters == null || filters.Contains("app_users");
				recipients = appUsersOffered
					? Friends.Select(friend => (string)((Dictionary<string, object>)friend)["id"])
					: Enumerable.Empty<string>();
			}
			if (excludeIds != null)
			{
				recipients = recipients.Except(excludeIds);
			}
			if (maxRecipients.HasValue)
			{
				recipients = recipients.Take(maxRecipients.Value);
			}

			List<object> requests = LoadRequests();
			long nextId = 1 + requests.Select(request => long.Parse((string)((Dictionary<string, object>)request)["id"])).DefaultIfEmpty(0).Max();
			requests.Add(new Dictionary<string, object>
			{
				{ "id", nextId.ToString() },
				{ "from", new Dictionary<string, object> { { "id", PlayerId }, { "name", Player["first_name"] } } },
				{ "to", recipients.Cast<object>().ToList() },
				{ "message", message },
				{ "title", title },
				{ "data", data },
			});
			SaveRequests(requests);
		}
	}
}
