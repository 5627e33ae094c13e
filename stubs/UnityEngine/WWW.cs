// Stand-in for Unity's WWW: a real HTTP GET, finished on a worker thread; a coroutine that yields it
// resumes once it is done.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task task;
        public string text { get; private set; } = "";
        public bool isDone => task.IsCompleted;

        public WWW(string url)
        {
            task = Task.Run(async () =>
            {
                // A request that fails leaves the text empty.
                try { text = await (await client.GetAsync(url)).Content.ReadAsStringAsync(); }
                catch (Exception) { }
            });
        }
    }
}
