// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): real HTTP; the setting WEBREQUEST_BASE sends every request to that scheme, host and port.
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public enum Result { InProgress, Success, ConnectionError, ProtocolError }

		private static readonly HttpClient _Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private HttpResponseMessage _Response;

		public string url;
		public string method;
		public bool isDone { get; private set; }
		public Result result { get; private set; }
		public string error { get; private set; }
		/// <summary>
		/// Every request here has a download handler, even one made through the constructor; in
		/// Unity that constructor leaves downloadHandler null.
		/// </summary>
		public DownloadHandler downloadHandler { get; } = new DownloadHandler();

		public UnityWebRequest() : this(null, "GET") { }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public static UnityWebRequest Get(string url) => new UnityWebRequest(url, "GET");

		/// <summary>送信する。結果はメインスレッドのフレームで反映される</summary>
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			var operation = new UnityWebRequestAsyncOperation();
			var target = url;
			var redirect = Environment.GetEnvironmentVariable("WEBREQUEST_BASE");
			if (!string.IsNullOrEmpty(redirect)) target = redirect.TrimEnd('/') + new Uri(url).PathAndQuery;
			var task = Task.Run(async () =>
			{
				var response = await _Client.SendAsync(new HttpRequestMessage(new HttpMethod(method), target));
				downloadHandler.text = await response.Content.ReadAsStringAsync();
				return response;
			});
			Action hook = null;
			hook = () =>
			{
				if (!task.IsCompleted) return;
				StandIn.Frame -= hook;
				if (task.IsCompletedSuccessfully)
				{
					_Response = task.Result;
					result = _Response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
					error = _Response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)_Response.StatusCode;
				}
				else
				{
					result = Result.ConnectionError;
					error = task.Exception?.GetBaseException().Message;
				}
				isDone = true;
				operation.Complete();
			};
			StandIn.Frame += hook;
			return operation;
		}

		public void Dispose() => _Response?.Dispose();

		/// <summary>
		/// Content headers such as Content-Type give null here because HttpResponseMessage keeps
		/// them apart; Unity returns them.
		/// </summary>
		public string GetResponseHeader(string name) => _Response != null && _Response.Headers.TryGetValues(name, out var values) ? values.First() : null;
	}

	public class DownloadHandler { public string text { get; internal set; } }

	public class UnityWebRequestAsyncOperation
	{
		public event Action<UnityWebRequestAsyncOperation> completed;
		internal void Complete() => completed?.Invoke(this);
	}
}
