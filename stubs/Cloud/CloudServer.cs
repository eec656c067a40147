// Stand-in for the product's cloud server, which can't be had here: a small HTTP server on
// 127.0.0.1 that serves a data folder (Data/ beside this file). It signs in the data folder's
// account: its login page redirects at once to the app's callback with a code, and a device code
// is approved when its verification address is opened. It lists the account's projects with their
// items and commits, takes new commits, timeline posts and presentations (kept in memory until it
// stops), answers the AI assistant's questions by repeating them, and refuses every licence.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cloud
{
    public class CloudServer : IDisposable
    {
        public const int DefaultPort = 5080;

        private readonly HttpListener m_listener = new HttpListener();
        private readonly JObject m_server;
        private readonly Dictionary<string, JObject> m_projects;
        private readonly HashSet<string> m_codes = new HashSet<string>();
        private readonly HashSet<string> m_accessTokens = new HashSet<string>();
        private readonly HashSet<string> m_refreshTokens = new HashSet<string>();
        /// <summary>Device codes by their user code, with whether that user approved them.</summary>
        private readonly Dictionary<string, (string deviceCode, bool approved)> m_deviceCodes = new Dictionary<string, (string, bool)>();

        public CloudServer(string dataFolder, int port, bool deviceCodeFlow)
        {
            m_server = JObject.Parse(File.ReadAllText(Path.Combine(dataFolder, "server.json")));
            m_server["DeviceCodeFlow"] = deviceCodeFlow;
            m_projects = Directory.GetFiles(Path.Combine(dataFolder, "projects"), "*.json")
                .Select(file => JObject.Parse(File.ReadAllText(file)))
                .ToDictionary(project => (string)project["Id"]);
            Url = $"http://127.0.0.1:{port}";
            m_listener.Prefixes.Add(Url + "/");
        }

        public string Url { get; }

        private JObject Account => (JObject)m_server["Account"];

        public static int Main(string[] args)
        {
            var port = args.SkipWhile(a => a != "--port").Skip(1).Select(int.Parse).DefaultIfEmpty(DefaultPort).First();
            var data = args.SkipWhile(a => a != "--data").Skip(1).DefaultIfEmpty(Path.Combine(AppContext.BaseDirectory, "Data")).First();
            using (var server = new CloudServer(data, port, args.Contains("--device-code")))
            {
                server.Start();
                Console.WriteLine($"Cloud stand-in at {server.Url}, serving {Path.GetFullPath(data)}");
                Task.Delay(-1).Wait();
            }
            return 0;
        }

        public void Start()
        {
            m_listener.Start();
            Task.Run(async () =>
            {
                while (m_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await m_listener.GetContextAsync();
                    }
                    catch (Exception) when (!m_listener.IsListening)
                    {
                        return;
                    }
                    _ = Task.Run(() => Handle(context));
                }
            });
        }

        public void Dispose()
        {
            m_listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                var body = new StreamReader(request.InputStream).ReadToEnd();
                Console.WriteLine($"{request.HttpMethod} {request.Url.PathAndQuery}");
                lock (m_projects)
                {
                    var (status, answer) = Route(request, body, response);
                    response.StatusCode = status;
                    if (answer != null)
                    {
                        var bytes = Encoding.UTF8.GetBytes(answer is string text ? text : JsonConvert.SerializeObject(answer));
                        response.ContentType = answer is string ? "text/plain" : "application/json";
                        response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                response.StatusCode = 500;
            }
            response.Close();
        }

        private (int status, object answer) Route(HttpListenerRequest request, string body, HttpListenerResponse response)
        {
            var path = request.Url.AbsolutePath.Trim('/').Split('/');
            var form = HttpUtility.ParseQueryString(body);
            switch (request.HttpMethod + " " + path[0])
            {
                case "GET api" when path[1] == "info":
                    return (200, new { Name = (string)m_server["Name"], DeviceCodeFlow = (bool)m_server["DeviceCodeFlow"] });
                case "GET authorize":
                    var code = NewToken(m_codes);
                    response.RedirectLocation = $"{request.QueryString["redirect_uri"]}?code={code}&state={request.QueryString["state"]}";
                    return (302, null);
                case "POST device":
                    var userCode = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpperInvariant();
                    m_deviceCodes[userCode] = (Guid.NewGuid().ToString("N"), false);
                    return (200, new { device_code = m_deviceCodes[userCode].deviceCode, user_code = userCode, verification_uri = $"{Url}/device", verification_uri_complete = $"{Url}/device?user_code={userCode}", interval = 1 });
                case "GET device":
                    var typedCode = request.QueryString["user_code"] ?? string.Empty;
                    if (!m_deviceCodes.TryGetValue(typedCode, out var device)) return (404, "Unknown code");
                    m_deviceCodes[typedCode] = (device.deviceCode, true);
                    return (200, $"Signed in as {Account["Email"]}. You can return to the app.");
                case "POST token":
                    return Token(form);
                case "POST api" when path[1] == "pincode":
                    var pincode = Account["Pincode"];
                    if (pincode == null || form["user"] != (string)Account["Name"]) return (403, "No PIN sign-in for this user");
                    return form["pincode"] == (string)pincode ? (200, Tokens(NewToken(m_refreshTokens))) : (401, "Wrong PIN");
                case "POST api" when path[1] == "assistant":
                    var asked = JObject.Parse(body);
                    var assistant = (string)asked["AssistantType"] == "Assistant" ? $"assistant {asked["AssistantKey"]}" : "default assistant";
                    return (200, new { Message = $"You asked: {asked["Question"]}. This is the {assistant}." });
            }

            if (path[0] != "api" || !m_accessTokens.Contains(request.Headers["Authorization"]?.Replace("Bearer ", "") ?? string.Empty)) return (401, "Not signed in");
            switch (path.Length == 2 ? request.HttpMethod + " " + path[1] : string.Empty)
            {
                case "GET account":
                    return (200, new JObject(Account.Properties().Where(p => p.Name != "Pincode")));
                case "GET avatar":
                    return (200, Account["Avatar"]);
                case "GET license":
                    return (403, "No licence");
                case "GET projects":
                    return (200, m_projects.Values.Where(IsParticipant).Select(Model));
            }

            if (path.Length < 4 || !m_projects.TryGetValue(path[2], out var project) || !IsParticipant(project)) return (404, "No such project");
            var commits = (JArray)project["Commits"];
            var head = commits.Last;
            switch (request.HttpMethod + " " + path[3])
            {
                case "GET items":
                    return (200, head["Items"]);
                case "GET metadata":
                    return (200, head["Items"].Select(item => new { ItemType = item["Kind"], Description = item["Kind"], Size = item["Size"] ?? 0 }));
                case "GET commits":
                    var commit = path[4] == "head" ? head : commits.FirstOrDefault(c => (string)c["Id"] == path[4]);
                    return commit == null ? (404, "No such commit") : (200, new JObject(((JObject)commit).Properties().Where(p => p.Name != "Items")));
                case "POST commits":
                    var saved = JObject.Parse(body);
                    saved["Id"] = Guid.NewGuid().ToString("N");
                    saved["ParentId"] = head["Id"];
                    saved["DateTime"] = DateTime.UtcNow;
                    commits.Add(saved);
                    Console.WriteLine($"Project {project["Name"]}: commit \"{saved["Message"]}\" with {saved["Items"].Count()} items");
                    return (200, new { Id = saved["Id"] });
                case "POST posts":
                    var post = JObject.Parse(body);
                    Console.WriteLine($"Project {project["Name"]}: post \"{post["Message"]}\" with {post["FileName"]} ({Convert.FromBase64String((string)post["Data"]).Length} bytes)");
                    return (200, new { Content = post["Message"] });
                case "GET presentation":
                    return project["Presentation"] == null ? (404, "No presentation") : (200, project["Presentation"]);
                case "POST presentation":
                    project["Presentation"] = JObject.Parse(body);
                    Console.WriteLine($"Project {project["Name"]}: presentation with {project["Presentation"]["RoomStates"].Count()} steps");
                    return (200, project["Presentation"]);
            }
            return (404, "Unknown request");
        }

        private (int, object) Token(System.Collections.Specialized.NameValueCollection form)
        {
            switch (form["grant_type"])
            {
                case "authorization_code" when m_codes.Remove(form["code"] ?? string.Empty):
                    return (200, Tokens(NewToken(m_refreshTokens)));
                case "refresh_token" when m_refreshTokens.Contains(form["refresh_token"] ?? string.Empty):
                    return (200, Tokens(form["refresh_token"]));
                case "device_code":
                    var device = m_deviceCodes.FirstOrDefault(d => d.Value.deviceCode == form["device_code"]);
                    if (device.Key == null) return (400, new { error = "expired_token" });
                    if (!device.Value.approved) return (400, new { error = "authorization_pending" });
                    m_deviceCodes.Remove(device.Key);
                    return (200, Tokens(NewToken(m_refreshTokens)));
            }
            return (400, new { error = "invalid_grant" });
        }

        private object Tokens(string refreshToken) => new { access_token = NewToken(m_accessTokens), refresh_token = refreshToken };

        private static string NewToken(HashSet<string> tokens)
        {
            var token = Guid.NewGuid().ToString("N");
            tokens.Add(token);
            return token;
        }

        private bool IsParticipant(JObject project) => project["Participants"].Any(p => (string)p["Id"] == (string)Account["Id"]);

        private static JObject Model(JObject project)
        {
            var model = new JObject(project.Properties().Where(p => p.Name != "Commits"));
            model["ProjectType"] = "Cloud";
            return model;
        }
    }
}
