// Stand-in for UnityEngine.WWW and UnityEngine.ThreadPriority (Unity 4 engine): file:// and http(s):// downloads.
// file:// is read from disk at once; http(s):// goes through HttpClient in a background task (GET, or POST of a WWWForm).
// isDone when finished, error null on success; `yield return www` waits until isDone. An asset bundle is the downloaded
// text read by ViewLoader.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : YieldInstruction, IDisposable
	{
		static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly string _url;
		readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		volatile bool _done;
		Task _task;
		byte[] _bytes;
		string _error;
		string _cacheFile;
		AssetBundle _assetBundle;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form, null)
		{
		}

		WWW(string url, WWWForm form, string cacheFile)
		{
			_url = url ?? "";
			_cacheFile = cacheFile;
			threadPriority = ThreadPriority.Normal;
			if(_cacheFile != null && File.Exists(_cacheFile)) Finish(File.ReadAllBytes(_cacheFile), null);
			else if(_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) ReadFile(Uri.UnescapeDataString(_url.Substring("file://".Length)));
			else if(_url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || _url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) _task = Task.Run(() => Download(form));
			else Finish(null, "<url> malformed");
		}

		/// <summary>Loads the bundle from the cache (Caching) when this url and version were fetched before, else downloads
		/// it and keeps it there.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url, null, Caching.FileFor(url, version));
		}

		/// <summary>A poll gives a loopback request up to 200 ms of real time, so a download keeps pace with the stepped frames.</summary>
		public bool isDone { get { if(!_done && _task != null) { try { _task.Wait(200); } catch(Exception) {} } return _done; } }

		public float progress { get { return _done ? 1f : 0f; } }

		/// <summary>null on success, else the failure (an HTTP status such as "404 Not Found").</summary>
		public string error { get { return _done ? _error : null; } }

		public byte[] bytes { get { return _done && _bytes != null ? _bytes : new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public ThreadPriority threadPriority { get; set; }

		/// <summary>The downloaded text as a view (see ViewLoader), its root named after the file without "_v<n>" and extension.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if(_assetBundle == null && _done && _error == null) _assetBundle = new AssetBundle(ViewLoader.Parse(text, BundleName(_url)));
				return _assetBundle;
			}
		}

		public override bool keepWaiting { get { return !isDone; } }

		public void Dispose()
		{
			if(!_done) _cancel.Cancel();
		}

		void ReadFile(string path)
		{
			try
			{
				Finish(File.ReadAllBytes(path), null);
			}
			catch(Exception)
			{
				Finish(null, "Couldn't open file " + path);
			}
		}

		async Task Download(WWWForm form)
		{
			byte[] data = null;
			string err = null;
			try
			{
				HttpResponseMessage res;
				if(form == null) res = await _http.GetAsync(_url, _cancel.Token);
				else res = await _http.PostAsync(_url, new FormUrlEncodedContent(form._fields), _cancel.Token);
				using(res)
				{
					data = await res.Content.ReadAsByteArrayAsync(_cancel.Token);
					if(!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch(OperationCanceledException)
			{
				err = _cancel.IsCancellationRequested ? "Aborted" : "Request timeout";
			}
			catch(Exception ex)
			{
				err = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
			}
			Finish(data, err);
		}

		void Finish(byte[] data, string err)
		{
			_bytes = data;
			_error = err;
			if(err == null && _cacheFile != null && !File.Exists(_cacheFile))
			{
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(_cacheFile));
					File.WriteAllBytes(_cacheFile, data ?? new byte[0]);
				}
				catch(Exception ex)
				{
					Debug.LogWarning("WWW: could not cache " + _url + ": " + ex.Message);
				}
			}
			_done = true;
		}

		static string BundleName(string url)
		{
			string name = url;
			int q = name.IndexOfAny(new char[] { '?', '#' });
			if(q >= 0) name = name.Substring(0, q);
			name = name.Substring(name.LastIndexOf('/') + 1);
			int dot = name.LastIndexOf('.');
			if(dot > 0) name = name.Substring(0, dot);
			int v = name.LastIndexOf("_v", StringComparison.Ordinal);
			if(v > 0 && v + 2 < name.Length)
			{
				bool digits = true;
				for(int i = v + 2; i < name.Length; i++) digits &= char.IsDigit(name[i]);
				if(digits) name = name.Substring(0, v);
			}
			return name;
		}
	}

	public enum ThreadPriority
	{
		Low = 0,
		Normal = 2
	}
}
