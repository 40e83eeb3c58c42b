// Stand-in for the appliance's sharing server (the board side is not on this machine): it holds only
// what RestClient calls, speaking MessagesLibrary's messages through RestClient's serializer, and the
// board's operations (list, share, stop, accept, drop) for its console and for tests.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using MessagesLibrary;
using ServiceStack.ServiceModel.Serialization;
using TokenCreator = SecurityTokenCreator.SecurityTokenCreator;

namespace ApplianceServer
{
    public class ClientInfo
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int PictureSize { get; set; }
        public bool IsSharing { get; set; }
        public SharingInvite Invite { get; set; }
        public string ViewerInvite { get; set; }

        public override string ToString()
        {
            return string.Format("{0} name={1} picture={2} bytes sharing={3} invitation={4} viewer={5}",
                Id, Name, PictureSize, IsSharing, Invite == null ? "-" : Invite.Invite, ViewerInvite ?? "-");
        }
    }

    public class SharingServer
    {
        private readonly string _prefix;
        private readonly string _passwordToken;
        private readonly int _width, _height;
        private readonly Dictionary<string, ClientInfo> _clients = new Dictionary<string, ClientInfo>();
        private HttpListener _listener;

        public SharingServer(string prefix, string roomPassword, int width, int height)
        {
            _prefix = prefix;
            _passwordToken = new TokenCreator().CreateToken(TokenCreator.SecurityTokenType.PW_SHA1, roomPassword, null);
            _width = width;
            _height = height;
        }

        public void Start()
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add(_prefix);
            _listener.Start();
            var listener = _listener;
            new Thread(() => Serve(listener)) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Serve(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("request failed: " + e.Message);
                    context.Response.StatusCode = 400;
                }
                context.Response.Close();
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var clock = Stopwatch.StartNew();
            var request = context.Request;
            var response = context.Response;
            var parts = request.Url.AbsolutePath.Trim('/').Split('/');
            var resource = parts[0];
            var id = parts.Length > 1 ? parts[1] : null;
            object answer = null;
            lock (_clients)
            {
                ClientInfo client;
                _clients.TryGetValue(id ?? "", out client);
                if (resource == "appl_clients" && id == "screen_sharing_state" && request.HttpMethod == "PUT")
                {
                    var state = Read<ScreenSharingState>(request);
                    for (int i = 0; i < state.Ids.Length; i++)
                        SetSharing(state.Ids[i], bool.Parse(state.IsSharings[i]));
                    answer = new ScreenSharingStateResponse();
                }
                else if (resource == "appl_client" && request.HttpMethod == "POST")
                {
                    var connect = Read<ApplConnect>(request);
                    if (connect.Password != _passwordToken)
                    {
                        response.StatusCode = 403;
                        return;
                    }
                    _clients[id] = new ClientInfo { Id = id, Name = connect.Name, PictureSize = Convert.FromBase64String(connect.Picture ?? "").Length };
                    answer = new ApplConnectResponse { xVal = _width, yVal = _height };
                }
                else if (client == null || (resource != "appl_client" && resource != "rdp_session"))
                {
                    response.StatusCode = 404;
                    return;
                }
                else if (resource == "appl_client" && request.HttpMethod == "GET")
                {
                    answer = new LaptopClientIsSharingResponse { isSharing = client.IsSharing };
                }
                else if (resource == "appl_client" && request.HttpMethod == "DELETE")
                {
                    _clients.Remove(id);
                    answer = new ApplDisconnectResponse();
                }
                else if (request.HttpMethod == "POST")
                {
                    client.Invite = Read<SharingInvite>(request);
                    client.ViewerInvite = null;
                    answer = InviteResponse(client);
                }
                else if (request.HttpMethod == "GET" && client.Invite != null)
                {
                    answer = InviteResponse(client);
                }
                else if (request.HttpMethod == "DELETE")
                {
                    client.Invite = null;
                    client.ViewerInvite = null;
                    answer = new SharingInviteResponse();
                }
                else
                {
                    response.StatusCode = 404;
                    return;
                }
            }
            response.ContentType = "application/json";
            response.Headers.Add("X-Runtime", clock.Elapsed.TotalSeconds.ToString(CultureInfo.InvariantCulture));
            JsonDataContractSerializer.Instance.SerializeToStream(answer, response.OutputStream);
        }

        private static T Read<T>(HttpListenerRequest request)
        {
            return JsonDataContractDeserializer.Instance.DeserializeFromStream<T>(request.InputStream);
        }

        private static SharingInviteResponse InviteResponse(ClientInfo client)
        {
            return new SharingInviteResponse
            {
                SharerInvite = client.Invite.Invite,
                ViewerInvite = client.ViewerInvite,
                ClientXRes = client.Invite.ClientXRes,
                ClientYRes = client.Invite.ClientYRes,
            };
        }

        // The board's side.

        public List<ClientInfo> List()
        {
            lock (_clients)
                return _clients.Values.ToList();
        }

        /// <summary>The board starts (true) or stops (false) sharing the client's screen.</summary>
        public bool SetSharing(string id, bool isSharing)
        {
            lock (_clients)
            {
                ClientInfo client;
                if (!_clients.TryGetValue(id, out client))
                    return false;
                client.IsSharing = isSharing;
                return true;
            }
        }

        /// <summary>The board answers the client's sharing invitation with its viewer invitation.</summary>
        public bool Accept(string id, string viewerInvite)
        {
            lock (_clients)
            {
                ClientInfo client;
                if (!_clients.TryGetValue(id, out client) || client.Invite == null)
                    return false;
                client.ViewerInvite = viewerInvite;
                return true;
            }
        }

        public bool Drop(string id)
        {
            lock (_clients)
                return _clients.Remove(id);
        }

        /// <summary>Runs one line of the board's console and returns what it prints.</summary>
        public string Execute(string line)
        {
            var words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            var command = words.Length > 0 ? words[0] : "";
            var id = words.Length > 1 ? words[1] : "";
            bool done;
            switch (command)
            {
                case "list":
                    var clients = List();
                    return clients.Count == 0 ? "no clients" : string.Join(Environment.NewLine, clients);
                case "share":
                    done = SetSharing(id, true);
                    break;
                case "stop":
                    done = SetSharing(id, false);
                    break;
                case "accept":
                    done = words.Length == 3 && Accept(id, words[2]);
                    break;
                case "drop":
                    done = Drop(id);
                    break;
                default:
                    return "commands: list | share <id> | stop <id> | accept <id> <viewer-invitation> | drop <id>";
            }
            return done ? "ok" : "no such client" + (command == "accept" ? " or invitation" : "");
        }
    }
}
