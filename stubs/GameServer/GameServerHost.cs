// Stand-in for the game's HTTP server (raldevik.example:13889, DatabaseManager) and stats server (stats.example:60000,
// StatsManager): a plain HTTP/1.1 proxy-style listener on 127.0.0.1 that answers their handles from what was posted to it.
// It never contacts any other address. Data lives in the folder from GAME_SERVER_DATA (unset: ./persistent/server).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class GameServerHost
{
	private const string GAME_SERVER = "raldevik.example:13889";
	private const string STATS_SERVER = "stats.example:60000";

	private static readonly string[] statsHandles =
	{
		"hclogin", "hcattemptsbyuser", "hcdata", "hcavgstars", "hcmlbyuser",
		"hcpurchasev", "hcpurchasetry", "hcitem", "hcitemuse", "hcconversion",
	};

	private static readonly object sync = new object();
	private static TcpListener listener;
	private static GameServerData data;

	// Starts listening on 127.0.0.1 (port 0: any free port) and returns the bound port.
	public static int Start(int port = 0)
	{
		lock (sync)
		{
			if (listener == null)
			{
				data = new GameServerData(DataFolder());
				listener = new TcpListener(IPAddress.Loopback, port);
				listener.Start();
				TcpListener started = listener;
				Task.Run(() => AcceptLoop(started));
			}
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}
	}

	public static void Stop()
	{
		lock (sync)
		{
			if (listener != null)
			{
				listener.Stop();
				listener = null;
			}
		}
	}

	private static string DataFolder()
	{
		string folder = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
		return string.IsNullOrEmpty(folder) ? Path.Combine(Directory.GetCurrentDirectory(), "persistent", "server") : folder;
	}

	private static async Task AcceptLoop(TcpListener started)
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = await started.AcceptTcpClientAsync();
			}
			catch (Exception)
			{
				return; // stopped
			}
			_ = Task.Run(() => Serve(client));
		}
	}

	private static void Serve(TcpClient client)
	{
		using (client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				stream.ReadTimeout = 10000;
				HttpRequest request = HttpRequest.Read(stream);
				if (request == null)
				{
					return;
				}
				int status;
				string body;
				lock (sync)
				{
					try
					{
						status = Answer(request, out body);
					}
					catch (FormatException exception)
					{
						status = 400;
						body = exception.Message;
					}
				}
				Respond(stream, status, body);
			}
			catch (IOException)
			{
			}
			catch (FormatException)
			{
			}
			catch (SocketException)
			{
			}
		}
	}

	private static int Answer(HttpRequest request, out string body)
	{
		if (request.Method == "CONNECT")
		{
			body = "This stand-in serves only " + GAME_SERVER + " and " + STATS_SERVER + " over plain HTTP.";
			return 405;
		}

		string authority;
		string path;
		string query;
		if (request.Target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
		{
			Uri uri = new Uri(request.Target);
			authority = uri.Authority;
			path = uri.AbsolutePath;
			query = uri.Query.TrimStart('?');
		}
		else
		{
			authority = null;
			int mark = request.Target.IndexOf('?');
			path = mark < 0 ? request.Target : request.Target.Substring(0, mark);
			query = mark < 0 ? string.Empty : request.Target.Substring(mark + 1);
		}
		if (authority != null && authority != GAME_SERVER && authority != STATS_SERVER)
		{
			body = "This stand-in serves only " + GAME_SERVER + " and " + STATS_SERVER + "; it forwards nothing.";
			return 502;
		}

		string handle = path.Trim('/');
		Dictionary<string, string> fields = Form.Parse(query);
		foreach (KeyValuePair<string, string> field in Form.Parse(request.FormBody))
		{
			fields[field.Key] = field.Value;
		}

		if (authority != GAME_SERVER && statsHandles.Contains(handle) && request.Method == "POST")
		{
			data.RecordStats(handle, fields);
			body = "OK";
			return 200;
		}
		if (authority != STATS_SERVER)
		{
			int status = AnswerGameHandle(handle, request.Method, fields, out body);
			if (status != 404)
			{
				return status;
			}
		}
		body = "Unknown handle: " + request.Method + " " + path;
		return 404;
	}

	private static int AnswerGameHandle(string handle, string method, Dictionary<string, string> fields, out string body)
	{
		body = "OK";
		switch (method + " " + handle)
		{
			case "POST SaveLevelScore":
				data.SaveLevelScore(Field(fields, "FBID"), int.Parse(Field(fields, "LEVEL")), int.Parse(Field(fields, "SCORE")), int.Parse(Field(fields, "STARS")));
				return 200;
			case "GET LoadLevelScore":
				body = data.LoadLevelScore(Field(fields, "FBID"));
				return 200;
			case "POST SaveSelfData":
				data.SaveSelfData(Field(fields, "FBID"), fields);
				return 200;
			case "GET LoadSelfData":
				body = data.LoadSelfData(Field(fields, "FBID"));
				return 200;
			case "GET LoadServerCommands":
				body = data.LoadServerCommands(Field(fields, "UID"));
				return 200;
			case "POST DeleteServerCommand":
				data.DeleteServerCommand(Field(fields, "ID"));
				return 200;
			default:
				return 404;
		}
	}

	private static string Field(Dictionary<string, string> fields, string name)
	{
		return fields.TryGetValue(name, out string value) ? value : string.Empty;
	}

	private static void Respond(Stream stream, int status, string body)
	{
		byte[] content = Encoding.UTF8.GetBytes(body);
		string reason = status switch { 200 => "OK", 404 => "Not Found", 405 => "Method Not Allowed", 502 => "Bad Gateway", _ => "Bad Request" };
		string head = "HTTP/1.1 " + status + " " + reason + "\r\n"
			+ "Content-Type: text/plain; charset=utf-8\r\n"
			+ "Content-Length: " + content.Length + "\r\n"
			+ "Connection: close\r\n\r\n";
		byte[] headBytes = Encoding.ASCII.GetBytes(head);
		stream.Write(headBytes, 0, headBytes.Length);
		stream.Write(content, 0, content.Length);
		stream.Flush();
	}
}
