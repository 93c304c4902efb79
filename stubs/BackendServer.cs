// Stand-in for the game's server (not rebuilt): an HttpListener on loopback, in memory: public files answer with the Date header, and the ranking.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public sealed class BackendServer : IDisposable
{
	private readonly HttpListener _Listener = new HttpListener();
	private readonly Dictionary<string, long> _Best = new Dictionary<string, long>();

	/// <summary>空いている loopback のポートで待ち受ける</summary>
	public BackendServer()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
		probe.Stop();
		_Listener.Prefixes.Add(Url);
		_Listener.Start();
		Task.Run(Loop);
	}

	public string Url { get; }

	private async Task Loop()
	{
		while (true)
		{
			HttpListenerContext context;
			try { context = await _Listener.GetContextAsync(); }
			catch (Exception) { return; }
			Handle(context);
		}
	}

	private void Handle(HttpListenerContext context)
	{
		var request = context.Request;
		var response = context.Response;
		var body = "";
		try
		{
			lock (_Best)
			{
				var path = request.Url.AbsolutePath;
				if (path.EndsWith("/ranking") && request.HttpMethod == "POST")
				{
					var guid = request.QueryString["guid"];
					var score = long.Parse(request.QueryString["score"]);
					if (!_Best.TryGetValue(guid, out var best) || score > best) _Best[guid] = score;
				}
				else if (path.EndsWith("/ranking/rank"))
				{
					var score = long.Parse(request.QueryString["score"]);
					body = (1 + _Best.Values.Count(v => v > score)).ToString();
				}
				else if (path.EndsWith("/ranking/top"))
					body = string.Join("\n", _Best.OrderByDescending(p => p.Value).Take(100).Select(p => p.Key + " " + p.Value));
				else if (!path.Contains("/publicFiles/"))
					response.StatusCode = 404;
			}
		}
		catch (Exception) { response.StatusCode = 400; }
		response.Headers["Date"] = DateTime.UtcNow.ToString("r");
		var bytes = Encoding.UTF8.GetBytes(body);
		response.OutputStream.Write(bytes, 0, bytes.Length);
		response.Close();
	}

	public void Dispose() => _Listener.Close();
}
