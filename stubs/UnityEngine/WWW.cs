// Stand-in for Unity 4's WWW and WWWForm: real HTTP through System.Net.Http on a background task, file:// and plain paths read from disk.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };
		readonly CancellationTokenSource cts = new CancellationTokenSource();
		volatile bool done;
		byte[] data;
		string err;
		Dictionary<string, string> headers = new Dictionary<string, string>();
		long received, total;

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public string error { get { return err; } }
		public byte[] bytes { get { return data; } }
		public Dictionary<string, string> responseHeaders { get { return headers; } }
		public float progress { get { return done ? 1f : total > 0 ? (float)Interlocked.Read(ref received) / total : 0f; } }

		public string text
		{
			get { return data == null ? "" : new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd(); }
		}

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(8, 8);
				t.LoadImage(data);
				return t;
			}
		}

		public AudioClip audioClip { get { return GetAudioClip(false); } }
		/// <summary>
		/// threeD and stream are ignored here, whereas Unity 4 uses them to make a 3D or streamed
		/// clip.
		/// </summary>
		public AudioClip GetAudioClip(bool threeD) { return AudioClip.FromBytes(Path.GetFileNameWithoutExtension(url), data); }
		public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(threeD); }

		public WWW(string url) { Begin(url, null, null); }
		public WWW(string url, WWWForm form) { Begin(url, form.data, form.headers); }
		public WWW(string url, byte[] postData) { Begin(url, postData, null); }
		public WWW(string url, byte[] postData, Hashtable headers) { Begin(url, postData, headers); }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) { Begin(url, postData, headers); }

		// A body makes a POST, none a GET; the reply is read on a task and isDone flips when it is all in.
		void Begin(string url, byte[] postData, IDictionary hdrs)
		{
			this.url = url;
			Task.Run(async () =>
			{
				byte[] body = null;
				string e = null;
				Dictionary<string, string> rh = new Dictionary<string, string>();
				try
				{
					if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
					{
						HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
						if (postData != null)
						{
							req.Content = new ByteArrayContent(postData);
							req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
						}
						if (hdrs != null)
							foreach (DictionaryEntry h in hdrs)
							{
								string k = h.Key.ToString(), v = h.Value == null ? "" : h.Value.ToString();
								if (req.Content != null && k.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
								{
									req.Content.Headers.Remove(k);
									req.Content.Headers.TryAddWithoutValidation(k, v);
								}
								else req.Headers.TryAddWithoutValidation(k, v);
							}
						using (HttpResponseMessage res = await client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cts.Token))
						{
							rh["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
							foreach (var h in res.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
							foreach (var h in res.Content.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
							total = res.Content.Headers.ContentLength ?? 0;
							MemoryStream ms = new MemoryStream();
							using (Stream s = await res.Content.ReadAsStreamAsync(cts.Token))
							{
								byte[] buf = new byte[65536];
								int n;
								while ((n = await s.ReadAsync(buf, 0, buf.Length, cts.Token)) > 0)
								{
									ms.Write(buf, 0, n);
									Interlocked.Add(ref received, n);
								}
							}
							body = ms.ToArray();
							if (!res.IsSuccessStatusCode) e = (int)res.StatusCode + " " + res.ReasonPhrase;
						}
					}
					else
					{
						string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
						if (File.Exists(path)) body = await File.ReadAllBytesAsync(path, cts.Token);
						else e = "Couldn't open file " + path;
					}
				}
				catch (Exception ex)
				{
					e = ex is OperationCanceledException ? "Aborted" : ex.Message;
				}
				lock (cts)
				{
					if (done) return;
					data = body; err = e; headers = rh; done = true;
				}
			});
		}

		// Aborts a request still running; a coroutine waiting on it goes on.
		public void Dispose()
		{
			lock (cts)
			{
				if (!done) { err = "Aborted"; done = true; }
			}
			cts.Cancel();
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();
		readonly string boundary = "----" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			files.Add(Tuple.Create(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}

		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string> { { "Content-Type", files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + boundary + "\"" } };
			}
		}

		public byte[] data
		{
			get
			{
				if (files.Count == 0)
				{
					List<string> parts = fields.ConvertAll(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value));
					return Encoding.UTF8.GetBytes(string.Join("&", parts));
				}
				MemoryStream ms = new MemoryStream();
				Action<string> w = s => { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
				foreach (var f in fields)
					w("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n" + f.Value + "\r\n");
				foreach (var f in files)
				{
					w("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\nContent-Type: " + f.Item4 + "\r\n\r\n");
					ms.Write(f.Item2, 0, f.Item2.Length);
					w("\r\n");
				}
				w("--" + boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}
}
