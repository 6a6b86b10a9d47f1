// Stand-in for Unity's WWW: a real request (http:// or file://) through the framework's
// HttpClient or file system, polled by coroutines that yield it. See README.md.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<byte[]> request;

        public WWW(string url)
        {
            Uri uri;
            // A file on this machine is read at once, so a run does not depend on how fast frames go.
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile)
            {
                try { request = Task.FromResult(File.ReadAllBytes(uri.LocalPath)); }
                catch (Exception e) { request = Task.FromException<byte[]>(e); }
            }
            else
                request = client.GetByteArrayAsync(url);
        }

        public bool isDone { get { return request.IsCompleted; } }

        /// <summary>Null on success, else the failure's message. Waits for the request.</summary>
        public string error
        {
            get
            {
                try { request.Wait(); return null; }
                catch (AggregateException e) { return e.InnerException.Message; }
            }
        }

        public string text { get { return error == null ? Encoding.UTF8.GetString(request.Result) : string.Empty; } }
    }
}
