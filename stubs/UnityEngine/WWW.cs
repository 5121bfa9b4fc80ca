// Stands in for UnityEngine.WWW and WWWForm: real HTTP, started when made, waited on as a yield instruction.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public partial class WWWForm
	{
		readonly StringBuilder body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (body.Length > 0)
			{
				body.Append('&');
			}
			body.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value));
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}

		public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }
	}

	/// <summary>GET, or POST when there is data; an HTTP failure status or a failed connection is told in error.</summary>
	public partial class WWW : CustomYieldInstruction, IDisposable
	{
		// a connection a request: none is kept for the next, which a stopped server could still answer on
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { PooledConnectionLifetime = TimeSpan.Zero });

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		byte[] m_Bytes = new byte[0];
		string m_Error;

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Task.Run(() => Send(postData, headers));
		}

		async Task Send(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
				}
				if (headers != null)
				{
					foreach (var pair in headers)
					{
						if (pair.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
						{
							request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(pair.Value);
						}
						else
						{
							request.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
						}
					}
				}
				using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
				{
					m_Bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
					{
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (HttpRequestException)
			{
				m_Error = "Cannot connect to destination host";
			}
			catch (Exception e)
			{
				m_Error = cancel.IsCancellationRequested ? "Aborted" : e.Message;
			}
			finally
			{
				done = true;
			}
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		/// <summary>
		/// Gives 0 until the response is in and then 1, unlike Unity's WWW, which reports
		/// fractional download progress while the transfer runs.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? m_Error : null; } }
		public byte[] bytes { get { return done ? m_Bytes : new byte[0]; } }
		/// <summary>
		/// Always decodes as UTF-8, unlike Unity's WWW, which takes the charset named in the
		/// response's Content-Type header when there is one.
		/// </summary>
		public string text { get { return done ? Encoding.UTF8.GetString(m_Bytes) : string.Empty; } }

		public Texture2D texture
		{
			get
			{
				var texture = new Texture2D(2, 2);
				texture.LoadImage(bytes);
				return texture;
			}
		}

		public override bool keepWaiting { get { return !done; } }

		public void Dispose() { cancel.Cancel(); }
	}
}
