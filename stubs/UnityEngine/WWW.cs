// Stand-in for Unity's WWW: a real HTTP GET, sent only to the host:port in the WWW_HOST
// environment variable, which takes the place of the URL's host. Without WWW_HOST the request
// ends at once with an error and nothing is sent.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW {
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private Task<string> request;
		private string failure;

		public WWW(string url) {
			string host = Environment.GetEnvironmentVariable("WWW_HOST");
			if (string.IsNullOrEmpty(host)) {
				failure = "WWW_HOST is not set: nothing sent";
				return;
			}
			UriBuilder uri = new UriBuilder(url);
			string[] hostPort = host.Split(':');
			uri.Host = hostPort[0];
			if (hostPort.Length > 1) uri.Port = int.Parse(hostPort[1]);
			request = client.GetStringAsync(uri.Uri);
		}

		public bool isDone { get { return failure != null || request.IsCompleted; } }

		public string error {
			get {
				if (failure != null) return failure;
				return request.IsFaulted ? request.Exception.GetBaseException().Message : request.IsCanceled ? "timed out" : null;
			}
		}
	}
}
