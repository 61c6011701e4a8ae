// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest and DownloadHandler: only what the game calls.
// Real HTTP with System.Net.Http (HttpClient honours http_proxy); the request runs in the background and the frame loop sees it finish by polling.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] data = new byte[0];

		public string text => System.Text.Encoding.UTF8.GetString(data);
	}

	// What Send() returns: a coroutine waits on it until the request is done. Time is simulated, so the frame that polls it
	// waits for the answer: the coroutine goes on the frame after, however long the answer took on the clock.
	public class UnityWebRequestAsyncOperation : CustomYieldInstruction
	{
		readonly UnityWebRequest request;

		internal UnityWebRequestAsyncOperation(UnityWebRequest request)
		{
			this.request = request;
		}

		public override bool keepWaiting => !request.WaitDone();
	}

	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		sealed class Outcome
		{
			public int status;
			public string reason;
			public byte[] body;
			public string failure;
		}

		readonly HttpMethod method;
		readonly string url;
		readonly WWWForm form;
		Task<Outcome> task;
		bool done;

		UnityWebRequest(HttpMethod method, string url, WWWForm form)
		{
			this.method = method;
			this.url = url;
			this.form = form;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(HttpMethod.Get, uri, null);
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			return new UnityWebRequest(HttpMethod.Post, uri, formData);
		}

		public DownloadHandler downloadHandler { get; } = new DownloadHandler();

		// Set when the request could not reach the server (no connection, bad address, time-out).
		public bool isError { get; private set; }

		public string error { get; private set; }

		public bool isDone
		{
			get
			{
				if (!done && task != null && task.IsCompleted)
				{
					Outcome outcome = task.Result;
					if (outcome.failure != null)
					{
						isError = true;
						error = outcome.failure;
					}
					else
					{
						downloadHandler.data = outcome.body;
						if (outcome.status >= 400)
						{
							error = "HTTP/1.1 " + outcome.status + " " + outcome.reason;
						}
					}
					done = true;
				}
				return done;
			}
		}

		internal bool WaitDone()
		{
			if (task != null)
			{
				task.Wait();
			}
			return isDone;
		}

		public UnityWebRequestAsyncOperation Send()
		{
			if (task == null)
			{
				task = Task.Run(Run);
			}
			return new UnityWebRequestAsyncOperation(this);
		}

		async Task<Outcome> Run()
		{
			try
			{
				using (var message = new HttpRequestMessage(method, url))
				{
					if (form != null)
					{
						message.Content = form.ToContent();
					}
					using (HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false))
					{
						byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						return new Outcome { status = (int)response.StatusCode, reason = response.ReasonPhrase, body = body };
					}
				}
			}
			catch (Exception e)
			{
				return new Outcome { failure = e.Message };
			}
		}

		public void Dispose()
		{
		}
	}
}
