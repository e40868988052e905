// Stand-in for the game's remote server (its PHP connect/request pages and its static file host for
// CSV tables, asset bundles and cinematics): a small HttpListener on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

/// <summary>
/// GET/POST /connect.php answers "Success". POST /request.php with the fields connect_id and action
/// answers "&lt;connect_id&gt;;&lt;payload&gt;": RequestUTCNowTime the server's UTC now (plus ClockOffset) as
/// "yyyy-MM-dd HH:mm:ss", RequestVersionCode the hex of the UTF-8 bytes of the first line of version.txt
/// in the served folder; anything else answers "". Any other GET path is a file under the served folder, or 404.
/// </summary>
public static class GameServer
{
	public const string UTC_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
	public const int DEFAULT_PORT = 8642;

	/// <summary>How far the server's clock runs ahead of this machine's (RequestUTCNowTime answers UtcNow + this).</summary>
	public static TimeSpan ClockOffset = TimeSpan.Zero;

	static HttpListener _listener;
	static Thread _thread;
	static string _folder;

	public static bool IsRunning { get { return _listener != null && _listener.IsListening; } }

	/// <summary>Serves pAssetsServerFolder (e.g. Assets/Server) on http://127.0.0.1:pPort/.</summary>
	public static void Start(string pAssetsServerFolder, int pPort = DEFAULT_PORT)
	{
		Stop();
		_folder = Path.GetFullPath(pAssetsServerFolder);
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + pPort + "/");
		listener.Start();
		_listener = listener;
		_thread = new Thread(delegate() { Listen(listener); });
		_thread.IsBackground = true;
		_thread.Start();
	}

	public static void Stop()
	{
		HttpListener listener = _listener;
		_listener = null;
		if (listener == null) return;
		try { listener.Close(); } catch (Exception) { }
		if (_thread != null) _thread.Join(1000);
		_thread = null;
	}

	static void Listen(HttpListener pListener)
	{
		while (pListener.IsListening)
		{
			HttpListenerContext context;
			try { context = pListener.GetContext(); }
			catch (Exception) { return; }
			ThreadPool.QueueUserWorkItem(delegate { Handle(context); });
		}
	}

	static void Handle(HttpListenerContext pContext)
	{
		try
		{
			string path = Uri.UnescapeDataString(pContext.Request.Url.AbsolutePath);
			if (path == "/connect.php") Reply(pContext, 200, "text/plain", Encoding.UTF8.GetBytes("Success"));
			else if (path == "/request.php") Reply(pContext, 200, "text/plain", Encoding.UTF8.GetBytes(Answer(ReadFields(pContext.Request))));
			else ServeFile(pContext, path);
		}
		catch (Exception e)
		{
			try { Reply(pContext, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
		}
	}

	static string Answer(Dictionary<string, string> pFields)
	{
		string id, action;
		if (!pFields.TryGetValue("connect_id", out id) || !pFields.TryGetValue("action", out action)) return string.Empty;

		string payload;
		switch (action)
		{
			case "RequestUTCNowTime": payload = (DateTime.UtcNow + ClockOffset).ToString(UTC_TIME_FORMAT, CultureInfo.InvariantCulture); break;
			case "RequestVersionCode": payload = Convert.ToHexString(Encoding.UTF8.GetBytes(File.ReadAllLines(Path.Combine(_folder, "version.txt"))[0].Trim())); break;
			default: return string.Empty;
		}
		return id + ";" + payload;
	}

	/// <summary>Query string and body fields, urlencoded or multipart/form-data.</summary>
	static Dictionary<string, string> ReadFields(HttpListenerRequest pRequest)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		AddUrlEncoded(fields, pRequest.Url.Query.TrimStart('?'));
		if (!pRequest.HasEntityBody) return fields;

		string body;
		using (StreamReader reader = new StreamReader(pRequest.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
		string type = pRequest.ContentType ?? string.Empty;
		if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
		{
			foreach (Match m in Regex.Matches(body, "name=\"?([^\";\\r\\n]*)\"?[^\\r\\n]*\\r\\n(?:[^\\r\\n]+\\r\\n)*\\r\\n(.*?)\\r\\n--", RegexOptions.Singleline))
				fields[m.Groups[1].Value] = m.Groups[2].Value;
		}
		else AddUrlEncoded(fields, body);
		return fields;
	}

	static void AddUrlEncoded(Dictionary<string, string> pFields, string pText)
	{
		foreach (string pair in pText.Split('&'))
		{
			if (pair.Length == 0) continue;
			int eq = pair.IndexOf('=');
			string key = eq < 0 ? pair : pair.Substring(0, eq);
			string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
			pFields[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
		}
	}

	static void ServeFile(HttpListenerContext pContext, string pPath)
	{
		string file = Path.GetFullPath(Path.Combine(_folder, pPath.TrimStart('/')));
		bool inside = file.StartsWith(_folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal);
		if (pContext.Request.HttpMethod != "GET" || !inside || !File.Exists(file))
		{
			Reply(pContext, 404, "text/plain", Encoding.UTF8.GetBytes("Not Found"));
			return;
		}
		Reply(pContext, 200, file.EndsWith(".csv") ? "text/csv" : "application/octet-stream", File.ReadAllBytes(file));
	}

	static void Reply(HttpListenerContext pContext, int pStatus, string pType, byte[] pBytes)
	{
		HttpListenerResponse response = pContext.Response;
		response.StatusCode = pStatus;
		response.ContentType = pType;
		response.ContentLength64 = pBytes.Length;
		response.OutputStream.Write(pBytes, 0, pBytes.Length);
		response.OutputStream.Close();
	}
}
