// Part of the game-server stand-in: reads one HTTP/1.1 request (absolute-form as a proxy gets it, or origin-form) and
// parses application/x-www-form-urlencoded fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal class HttpRequest
{
	private const int MAX_HEAD = 65536;

	public string Method;
	public string Target;
	public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
	public string FormBody = string.Empty;

	public static HttpRequest Read(Stream stream)
	{
		string head = ReadHead(stream);
		if (head == null)
		{
			return null;
		}
		string[] lines = head.Split("\r\n");
		string[] requestLine = lines[0].Split(' ');
		if (requestLine.Length < 3)
		{
			return null;
		}
		HttpRequest request = new HttpRequest { Method = requestLine[0].ToUpperInvariant(), Target = requestLine[1] };
		for (int i = 1; i < lines.Length; i++)
		{
			int colon = lines[i].IndexOf(':');
			if (colon > 0)
			{
				request.Headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
			}
		}

		if (request.Headers.TryGetValue("Expect", out string expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
		{
			byte[] proceed = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
			stream.Write(proceed, 0, proceed.Length);
		}

		byte[] body;
		if (request.Headers.TryGetValue("Transfer-Encoding", out string encoding) && encoding.Contains("chunked", StringComparison.OrdinalIgnoreCase))
		{
			body = ReadChunked(stream);
		}
		else if (request.Headers.TryGetValue("Content-Length", out string length))
		{
			body = ReadExactly(stream, int.Parse(length));
		}
		else
		{
			body = new byte[0];
		}
		if (request.Headers.TryGetValue("Content-Type", out string type) && type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
		{
			request.FormBody = Encoding.UTF8.GetString(body);
		}
		return request;
	}

	private static string ReadHead(Stream stream)
	{
		List<byte> bytes = new List<byte>();
		while (bytes.Count < MAX_HEAD)
		{
			int b = stream.ReadByte();
			if (b < 0)
			{
				return null;
			}
			bytes.Add((byte)b);
			int n = bytes.Count;
			if (n >= 4 && bytes[n - 4] == '\r' && bytes[n - 3] == '\n' && bytes[n - 2] == '\r' && bytes[n - 1] == '\n')
			{
				return Encoding.ASCII.GetString(bytes.ToArray(), 0, n - 4);
			}
		}
		return null;
	}

	private static string ReadLine(Stream stream)
	{
		StringBuilder line = new StringBuilder();
		int b;
		while ((b = stream.ReadByte()) >= 0 && b != '\n')
		{
			if (b != '\r')
			{
				line.Append((char)b);
			}
		}
		return line.ToString();
	}

	private static byte[] ReadExactly(Stream stream, int count)
	{
		byte[] buffer = new byte[count];
		stream.ReadExactly(buffer, 0, count);
		return buffer;
	}

	private static byte[] ReadChunked(Stream stream)
	{
		MemoryStream body = new MemoryStream();
		while (true)
		{
			int size = Convert.ToInt32(ReadLine(stream).Split(';')[0].Trim(), 16);
			if (size == 0)
			{
				while (ReadLine(stream).Length > 0)
				{
				}
				return body.ToArray();
			}
			body.Write(ReadExactly(stream, size), 0, size);
			ReadLine(stream);
		}
	}
}

internal static class Form
{
	public static Dictionary<string, string> Parse(string encoded)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		foreach (string pair in encoded.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] keyValue = pair.Split('=', 2);
			fields[Decode(keyValue[0])] = keyValue.Length > 1 ? Decode(keyValue[1]) : string.Empty;
		}
		return fields;
	}

	private static string Decode(string text)
	{
		return Uri.UnescapeDataString(text.Replace('+', ' '));
	}
}
