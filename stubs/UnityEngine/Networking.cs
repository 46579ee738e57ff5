// Stand-in for the game engine's API (UnityEngine.Networking): UnityWebRequest with raw upload and
// buffered download. SendWebRequest does the real HTTP exchange at once, through one shared
// HttpClient (5 s timeout), and returns an operation that is already done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text
        {
            get { return data == null ? null : Encoding.UTF8.GetString(data); }
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest
    {
        /// <summary>
        /// Every request here times out after 5 s; a UnityWebRequest in Unity has no timeout unless
        /// its timeout property is set.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

        public string url { get; set; }

        public string method { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public long responseCode { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public void SetRequestHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // The exchange blocks the caller until a response arrives or the timeout passes. In
            // Unity the request runs in the background, and the operation reports done on a later
            // frame.
            Exchange();
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            operation.Finish();
            return operation;
        }

        private void Exchange()
        {
            responseCode = 0;
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null && uploadHandler.data != null)
                {
                    request.Content = new ByteArrayContent(uploadHandler.data);
                }
                foreach (KeyValuePair<string, string> header in headers)
                {
                    if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (request.Content != null)
                        {
                            request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                        }
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                using (HttpResponseMessage response = Client.Send(request))
                {
                    responseCode = (long)response.StatusCode;
                    MemoryStream body = new MemoryStream();
                    using (Stream stream = response.Content.ReadAsStream())
                    {
                        stream.CopyTo(body);
                    }
                    if (downloadHandler != null)
                    {
                        downloadHandler.data = body.ToArray();
                    }
                }
            }
            catch (Exception)
            {
                responseCode = 0;
            }
        }
    }
}
