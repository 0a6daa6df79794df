// Engine stand-in: UnityEngine.WWW (real HTTP GET/POST on a background task; a yield instruction until done).
using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Unity's WWW implements IDisposable, but this stub has no Dispose, so a using block around it
    /// will not build.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        /// <summary>
        /// Here a request gives up and reports an error after 60 seconds; Unity's WWW sets no such
        /// time limit.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        private volatile bool done;
        private byte[] body = new byte[0];
        private string failure;

        public WWW(string url) : this(url, (byte[])null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData, Hashtable headers)
        {
            this.url = url;
            HttpRequestMessage request;
            try
            {
                request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                }
                if (headers != null)
                {
                    foreach (DictionaryEntry h in headers)
                    {
                        string key = h.Key.ToString();
                        string value = h.Value == null ? "" : h.Value.ToString();
                        if (!request.Headers.TryAddWithoutValidation(key, value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(key);
                            request.Content.Headers.TryAddWithoutValidation(key, value);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
                done = true;
                return;
            }
            Task.Run(() => Send(request));
        }

        private async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                failure = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            finally
            {
                request.Dispose();
                done = true;
            }
        }

        public string url { get; private set; }

        public bool isDone { get { return done; } }

        /// <summary>
        /// Only 0 until the request is done, then 1, whereas Unity's WWW reports partial download
        /// progress as it goes.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }

        // Null when the request succeeded.
        public string error { get { return done ? failure : null; } }

        public byte[] bytes { get { return done ? body : new byte[0]; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public override bool keepWaiting { get { return !done; } }
    }
}
