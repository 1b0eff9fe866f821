// Stand-in for UnityEngine.WWW (engine host): file:// and http:// downloads, and http:// posts, from this machine on a background task.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW : CustomYieldInstruction, IDisposable {
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] data;
		string err;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, byte[] postData) {
			task = Task.Run(async () => {
				try {
					if (url.StartsWith("http://") || url.StartsWith("https://")) {
						// this machine is the only network the stand-in has
						if (!new Uri(url).IsLoopback) throw new Exception("host not on this machine: " + new Uri(url).Host);
						using (var r = await (postData == null ? http.GetAsync(url) : http.PostAsync(url, new ByteArrayContent(postData)))) {
							if (!r.IsSuccessStatusCode) throw new Exception((int)r.StatusCode + " " + r.ReasonPhrase);
							data = await r.Content.ReadAsByteArrayAsync();
						}
					} else data = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
				} catch (Exception e) { err = e.InnerException != null ? e.InnerException.Message : e.Message; }
			});
		}
		// A short real-time wait per query lets local downloads finish within the frame that asks.
		bool Done { get { return task.Wait(100); } }
		public bool isDone { get { return Done; } }
		public string error { get { return Done ? err : null; } }
		public string text {
			get {
				byte[] b = Done && data != null ? data : new byte[0];
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public override bool keepWaiting { get { return !Done; } }
		public void Dispose() { }
	}
}
