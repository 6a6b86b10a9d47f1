// Stand-in for Unity's WWW: a real request (http:// or file://) through the framework's
// HttpClient or file system, polled by coroutines that yield it. See README.md.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<byte[]> request;

        public WWW(string url)
        {
            this.url = url;
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile)
                request = Task.Run(() => File.ReadAllBytes(uri.LocalPath));
            else
                request = client.GetByteArrayAsync(url);
        }

        public string url { get; private set; }

        public bool isDone { get { return request.IsCompleted; } }

        public float progress { get { return isDone ? 1f : 0f; } }

        /// <summary>Null on success, else the failure's message. Waits for the request.</summary>
        public string error
        {
            get
            {
                try { request.Wait(); return null; }
                catch (AggregateException e) { return e.InnerException.Message; }
            }
        }

        public byte[] bytes { get { return error == null ? request.Result : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture { get { return new Texture2D(bytes); } }

        public void Dispose() { }
    }
}
