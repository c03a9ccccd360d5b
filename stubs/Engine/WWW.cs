// Stand-in for the Unity engine's WWW: a real HTTP GET through HttpClient (which takes http_proxy);
// a coroutine that yields it waits until it is done.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
    public class WWW : IDisposable {
        private readonly Task task;

        public WWW(string url) {
            task = Task.Run(async () => {
                try {
                    using (HttpClient client = new HttpClient()) {
                        HttpResponseMessage response = await client.GetAsync(url);
                        bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) {
                            error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e) {
                    bytes = new byte[0];
                    error = e.Message;
                }
            });
        }

        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1 : 0; } }
        public byte[] bytes { get; private set; }
        public int bytesDownloaded { get { return isDone ? bytes.Length : 0; } }
        public string error { get; private set; }

        public void Dispose() { }
    }
}
