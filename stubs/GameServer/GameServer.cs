// Stand-in of the game server: the HTTP side (HttpListener on 127.0.0.1). A whole game server is not rebuilt.
// POST /api/<Method> with a JSON body {"ukey":..., "salt2":..., <the method's arguments by name>} answers
// HTTP 200 with {"code":200|error code, "message":..., "salt2"?:..., "data":{...}} (the game's Response bodies).
// GET /bundles/<platform>/<platform> answers the bundle manifest, GET /bundles/<platform>/<bundleName> a bundle.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public sealed class GameServer
    {
        private HttpListener listener;
        private Api api;
        private Bundles bundles;

        // One line per API call answered: the method and the answer's code.
        public event Action<string> onCall;

        public GameState State { get; private set; }
        public ServerSettings Settings => State.Settings;
        public string Url { get; private set; }
        public int Port { get; private set; }

        /// <summary>Loads the catalog, finds the bundles and starts listening on http://127.0.0.1:{port}/ (port 0: a free one).</summary>
        public void Start(int port, string catalogPath = null, string bundlesPath = null)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            State = new GameState(Catalog.Load(catalogPath ?? Path.Combine(AppContext.BaseDirectory, "catalog.json")));
            api = new Api(State);
            bundles = new Bundles(bundlesPath ?? Bundles.FindDefault());
            Url = $"http://127.0.0.1:{port}/";
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Loop);
        }

        public void Stop()
        {
            listener?.Close();
            listener = null;
        }

        private async Task Loop()
        {
            var current = listener;
            while (current != null && current.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await current.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath.Trim('/');
            int status = 200;
            string body;
            try
            {
                if (path.StartsWith("api/") && context.Request.HttpMethod == "POST")
                {
                    string text;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        text = reader.ReadToEnd();
                    body = Call(path.Substring(4), text);
                }
                else if (path.StartsWith("bundles/") && context.Request.HttpMethod == "GET")
                {
                    body = bundles.Get(Uri.UnescapeDataString(path.Substring(8)));
                    if (body == null)
                    {
                        status = 404;
                        body = "Not found";
                    }
                }
                else
                {
                    status = 404;
                    body = "Not found";
                }
            }
            catch (Exception e)
            {
                status = 500;
                body = e.ToString();
            }
            try
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = status == 200 ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }

        /// <summary>Runs one API method on the request text; also usable by tests without HTTP.</summary>
        public string Call(string method, string requestJson)
        {
            var answer = new JObject();
            try
            {
                var handler = typeof(Api).GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
                if (handler == null || handler.DeclaringType != typeof(Api))
                    throw new ApiError(404, "Unknown method " + method);
                var request = string.IsNullOrWhiteSpace(requestJson) ? new JObject() : JObject.Parse(requestJson);
                if (method != nameof(Api.GetSettings) && !(State.Settings.ApiEnabled ?? State.Catalog.settings.api_enabled))
                    throw new ApiError(503, "API disabled");
                object data;
                lock (State)
                {
                    data = handler.Invoke(api, BindingFlags.DoNotWrapExceptions, null, new object[] { new Call(method, request, State) }, null);
                }
                answer["code"] = 200;
                answer["message"] = "OK";
                if (data is Api.SaltAnswer salt)
                    answer["salt2"] = salt.Salt2;
                else if (data != null)
                    answer["data"] = JToken.FromObject(data);
            }
            catch (ApiError e)
            {
                answer["code"] = e.Code;
                answer["message"] = e.Message;
            }
            catch (JsonException e)
            {
                answer["code"] = 400;
                answer["message"] = "Bad request: " + e.Message;
            }
            onCall?.Invoke(method + " " + answer["code"]);
            return answer.ToString(Formatting.None);
        }
    }

    /// <summary>One request: its arguments and the user its key names.</summary>
    public sealed class Call
    {
        private readonly JObject args;
        private readonly GameState state;

        public string Method { get; }

        public Call(string method, JObject args, GameState state)
        {
            Method = method;
            this.args = args;
            this.state = state;
        }

        public string Key => (string)args["ukey"];

        public int Int(string name)
        {
            var token = args[name];
            if (token == null || token.Type != JTokenType.Integer)
                throw new ApiError(400, $"Argument {name} (int) is missing");
            return (int)token;
        }

        public bool Bool(string name)
        {
            var token = args[name];
            if (token == null || token.Type != JTokenType.Boolean)
                throw new ApiError(400, $"Argument {name} (bool) is missing");
            return (bool)token;
        }

        public string Str(string name)
        {
            var token = args[name];
            if (token == null || token.Type != JTokenType.String)
                throw new ApiError(400, $"Argument {name} (string) is missing");
            return (string)token;
        }

        public T Obj<T>(string name)
        {
            var token = args[name] as JObject ?? throw new ApiError(400, $"Argument {name} (object) is missing");
            return token.ToObject<T>();
        }

        /// <summary>The user of this key; checks the second salt once the user has one.</summary>
        public User User(bool checkSalt = true)
        {
            if (string.IsNullOrEmpty(Key) || !state.Users.TryGetValue(Key, out var user))
                throw new ApiError(401, "Unknown user key");
            if (checkSalt && user.salt2 != null && (string)args["salt2"] != user.salt2)
                throw new ApiError(403, "Wrong second salt");
            return user;
        }
    }
}
