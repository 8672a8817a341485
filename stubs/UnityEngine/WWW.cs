// Stands in for UnityEngine.WWW: the request is made at construction (synchronously, so runs repeat): http:// (real HTTP,
// the game only calls loopback; done after the mobile network's latency of game time), file:// URLs and bare absolute
// paths (read as files, done at once).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public const float NetworkLatency = 1f;      // seconds of unscaled game time an HTTP request takes
		byte[] m_Bytes = new byte[0];
		float m_DoneAt;

		public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					m_DoneAt = Time.realtimeSinceStartup + NetworkLatency;
					Http(url, postData, headers);
				}
				else
				{
					string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
					if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
					else error = "Couldn't open file " + path;
				}
			}
			catch (Exception e)
			{
				Exception inner = e;
				while (inner.InnerException != null) inner = inner.InnerException;
				error = inner.Message;
			}
		}

		void Http(string url, byte[] postData, Dictionary<string, string> headers)
		{
			using (HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
			{
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
						{
							req.Content.Headers.Remove(h.Key);
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
						else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				using (HttpResponseMessage res = s_Http.Send(req))
				{
					m_Bytes = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
		}

		public string url { get; private set; }
		public bool isDone { get { return Time.realtimeSinceStartup >= m_DoneAt; } }
		public string error { get; private set; }
		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		/// <summary>
		/// Gives a new 2x2 texture named after the url and ignores the downloaded bytes, whereas
		/// Unity decodes PNG or JPG data into the texture's pixels and size.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2) { name = url }; } }
		public void Dispose() { }
	}
}
