using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RSG;
using UnityEngine;

namespace TorroVel
{

    /// <summary>
    /// Sends server requests one at a time, in the order they are made, as JSON posts to the server
    /// url plus the request's path. Update, called every frame, settles the promise of a finished
    /// request on the main thread and starts the next one.
    /// </summary>
    public class QueueExecutor
    {
        private const string UserAgentHeader = "User-Agent";
        private const string UserIdHeader = "X-User-Id";

        private class QueuedRequest
        {
            public string Path;
            public byte[] Body;
            public Action<string> OnAnswer;
            public Action<Exception> OnError;
            public HttpResponse Response;
        }

        private readonly HttpExecutor _httpExecutor;
        private readonly string _serverUrl;
        private readonly string _userAgent;
        private readonly Queue<QueuedRequest> _queue = new Queue<QueuedRequest>();
        private QueuedRequest _current;

        public QueueExecutor(HttpExecutor httpExecutor, string serverUrl, string userAgent)
        {
            _httpExecutor = httpExecutor;
            _serverUrl = serverUrl;
            _userAgent = userAgent;
        }

        /// <summary>
        /// The logged-in player's id, sent with every request.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// True while a request is in flight or waiting.
        /// </summary>
        public bool Busy
        {
            get { return _current != null || _queue.Count > 0; }
        }

        /// <summary>
        /// Resolves with the server's answer read as T.
        /// </summary>
        public IPromise<T> Send<T>(string path, object body)
        {
            Promise<T> promise = new Promise<T>();
            Enqueue(path, body, answer => promise.Resolve(JsonConvert.DeserializeObject<T>(answer)), promise.Reject);
            return promise;
        }

        /// <summary>
        /// Resolves when the server has answered, whatever the answer holds.
        /// </summary>
        public IPromise Send(string path, object body)
        {
            Promise promise = new Promise();
            Enqueue(path, body, answer => promise.Resolve(), promise.Reject);
            return promise;
        }

        private void Enqueue(string path, object body, Action<string> onAnswer, Action<Exception> onError)
        {
            QueuedRequest request = new QueuedRequest();
            request.Path = path;
            request.Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            request.OnAnswer = onAnswer;
            request.OnError = onError;
            _queue.Enqueue(request);
        }

        public void Update()
        {
            if (_current != null && _current.Response.Done)
            {
                QueuedRequest finished = _current;
                _current = null;
                Settle(finished);
            }
            if (_current == null && _queue.Count > 0)
            {
                _current = _queue.Dequeue();
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers[UserAgentHeader] = _userAgent;
                headers[UserIdHeader] = UserId;
                _current.Response = _httpExecutor.Request(_serverUrl + _current.Path, _current.Body, headers);
            }
        }

        /// <summary>
        /// An error status carries {"error": text} from the server; without an answer the
        /// transport's message is used.
        /// </summary>
        private void Settle(QueuedRequest request)
        {
            HttpResponse response = request.Response;
            string text = response.Body != null ? Encoding.UTF8.GetString(response.Body) : null;
            if (!response.Error)
            {
                request.OnAnswer(text);
                return;
            }
            string message = response.Status >= 400 ? (string) JObject.Parse(text)["error"] : response.ErrorMessage;
            Debug.Log(string.Format("[QueueExecutor] {0} failed: {1}", request.Path, message));
            request.OnError(new Error(message));
        }
    }

}
