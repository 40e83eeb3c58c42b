using System;
using System.Globalization;
using System.IO;
using System.Net;
using AplLogger;
using LaptopClient.Interfaces;
using MessagesLibrary;
using ServiceStack.ServiceModel.Serialization;

namespace LaptopClient
{
    internal class NullRestClientPerformanceMonitor : ICommClientPerformanceMonitor
    {
        public void GetClientStatusBegin() { /*null-op*/ }
        public void GetClientStatusEnd(bool success, TimeSpan serverProcessingTime) { /*null-op*/ }
        public void Reset() { /*null-op*/ }
    }
    /// <summary>
    /// This class implements the appliance "Communications Agent" wire protocol.
    /// It is a web RESTful client which attempts to communicate with the client portion of
    /// the Communications Agent webservice. Each time the web service is invoked, we
    /// need to provide this appliance's unique ID number.
    /// </summary>
    public class RestClient : ICommClient
    {
        private string _baseUrl;
        private string _id;
        private string _connectSuffix = "/appl_client";
        private string _shareSuffix = "/rdp_session";
        private ICommClientPerformanceMonitor _performanceMonitor = new NullRestClientPerformanceMonitor();

        /// <summary>
        /// Get a clientId for this client.
        /// WARNING: Once the client id has been used with the server then the server will maintain state
        /// on the server and the client system to perform recovery if the client stops responding without
        /// asking to be disconnected.
        /// </summary>
        /// <returns></returns>
        private string GetClientId()
        {
            var id = Guid.NewGuid().ToString("N");
            return id;
        }

        /// <summary>
        /// Created a rest client object which will talk to path baseUrl
        /// </summary>
        /// <param name="baseUrl"></param>
        public RestClient(string baseUrl)
        {
            _baseUrl = baseUrl;
            _id = GetClientId();
            Console.WriteLine("LCL RestClient using ID: " + _id);
            ApplianceLogger.LogMessage("LCL RestClient using ID: " + _id);

            //Prevent about 2 seconds of useless delay before all requests due to failed wpad lookup
            WebRequest.DefaultWebProxy = null;
        }

        /// <summary>
        /// Hookup the performanceMonitor to receive classification callbacks
        /// </summary>
        /// <param name="performanceMonitor"></param>
        public void Hookup(ICommClientPerformanceMonitor performanceMonitor)
        {
            _performanceMonitor = performanceMonitor;
        }

        /// <summary>
        /// Get the status of the Communications Agent
        /// </summary>
        /// <param name="isSharing"></param>
        /// <returns></returns>
        public Status GetClientStatus(ref bool isSharing)
        {
            Status ret;

            try
            {
                //Set up the web request
                var sWebRequest = _baseUrl + _connectSuffix + "/" + _id;
                var iRequest = WebRequest.Create(sWebRequest);
                iRequest.Method = "GET";
                iRequest.ContentType = "text/json";
                iRequest.Timeout = 2000;

                // Send the a message to the central to tell us whether this client is sharing.
                _performanceMonitor.GetClientStatusBegin();
                using (var resp = iRequest.GetResponse())
                {
                    var serverProcessingTime = TimeSpan.FromSeconds(Convert.ToDouble(resp.Headers["X-Runtime"], CultureInfo.InvariantCulture));
                    using (var responseReader = new StreamReader(resp.GetResponseStream()))
                    {
                        _performanceMonitor.GetClientStatusEnd(true, serverProcessingTime);
                        var pResponse = JsonDataContractDeserializer.Instance.DeserializeFromStream<LaptopClientIsSharingResponse>(responseReader.BaseStream);
                        isSharing = pResponse.isSharing;
                        responseReader.Close();
                    }
                    resp.Close();
                }

                ret = Status.Success;
            }
            catch (WebException e)
            {
                _performanceMonitor.GetClientStatusEnd(false, TimeSpan.FromSeconds(0));
                ret = Status.Failure;
                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var httpStatusCode = ((HttpWebResponse) e.Response).StatusCode;
                    e.Response.Close();
                    if (httpStatusCode == HttpStatusCode.NotFound)
                    {
                        ret = Status.NoResource;
                    }
                    else
                    {
                        ret = Status.Failure;                        
                    }
                }
                ApplianceLogger.LogMessage(EntryType.Warning, "RestClient.GetClientStatus: WebException: {0}", e.Message);
            }
            catch (Exception e)
            {
                _performanceMonitor.GetClientStatusEnd(false, TimeSpan.FromSeconds(0));
                Console.WriteLine(e.Message);
                ret = Status.Error;
            }

            return ret;
        }

        /// <summary>
        /// Tell central that this client is now connected.
        /// Return status of the request.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="passwd"></param>
        /// <param name="b64image"></param>
        /// <param name="boardResolution"></param>
        /// <returns></returns>
        public Status SendClientConnect(string username, string passwd, string b64image, out Tuple<int, int> boardResolution)
        {
            // Send the client connect message to the central to tell us that this client is connected.
            var clientConnect = new ApplConnect();
            clientConnect.Name = username;
            clientConnect.Password = passwd;
            clientConnect.Picture = b64image;
            clientConnect.Id = _id;
            clientConnect.OrgAuthorization = "DEADBEEF";

            try
            {
                Console.WriteLine("LCL RestClient: Attempting to connect to: " + _baseUrl + _connectSuffix + "/" + clientConnect.Id);
                var iRequest = WebRequest.Create(_baseUrl + _connectSuffix + "/" + clientConnect.Id);
                iRequest.Timeout = 4000;

                // Set up the web request
                iRequest.Method = "POST";
                iRequest.ContentType = "text/json";

                using (var writer = new StreamWriter(iRequest.GetRequestStream()))
                {
                    JsonDataContractSerializer.Instance.SerializeToStream(clientConnect, writer.BaseStream);
                    writer.Close();
                }

                // Send the client connect message to the Communications Agent
                using (var resp = iRequest.GetResponse())
                {
                    using (var responseReader = new StreamReader(resp.GetResponseStream()))
                    {
                        var pResponse = JsonDataContractDeserializer.Instance.DeserializeFromStream<ApplConnectResponse>(responseReader.BaseStream);
                        boardResolution = new Tuple<int, int>(pResponse.xVal, pResponse.yVal);
                        responseReader.Close();
                    }
                    resp.Close();
                }

                return Status.Success;
            }
            catch (WebException e)
            {
                Console.WriteLine("LCL RestClient: " + e.Message);
                Console.WriteLine(e.StackTrace);
                boardResolution = new Tuple<int, int>(-1, -1);

                if (e.Status == WebExceptionStatus.ConnectFailure)
                {
                    return Status.Failure;
                }
                else if(e.Status == WebExceptionStatus.NameResolutionFailure)
                {
                    return Status.NameResolutionFailure;
                }
                else if(e.Response is HttpWebResponse && ((HttpWebResponse)e.Response).StatusCode == HttpStatusCode.Forbidden)
                {
                    e.Response.Close();
                    return Status.BadPassword;
                }
                else
                {
                    if (e.Response != null) e.Response.Close();
                    return Status.Failure;
                }
            }
            catch (Exception e)
            {
                boardResolution = new Tuple<int, int>(-1, -1);
                Console.WriteLine("LCL RestClient.SendClientConnect: {0}", e.Message);
                return Status.Error;
            }
        }

        /// <summary>
        /// Tell central that this client is now disconnected, and return immediately.
        /// </summary>
        public void SendClientDisconnectAsync()
        {
            _performanceMonitor.Reset();

            try
            {
                // Set up the web request
                WebRequest iRequest = WebRequest.Create(_baseUrl + _connectSuffix + "/" + _id);
                iRequest.Method = "DELETE";

                // Send the client disconnect message to the central
                iRequest.BeginGetResponse(ar =>
                {
                    try { iRequest.EndGetResponse(ar).Close(); }
                    catch (WebException e) { if (e.Response != null) e.Response.Close(); }
                }, null);
            }
            catch (Exception e)
            {
                Console.WriteLine("LCL::RestClient::SendClientDisconnectAsync: " + e.Message);
            }
        }

        /// <summary>
        /// Tell central that this client is now disconnected, and wait for the response.
        /// </summary>
        /// <returns></returns>
        public Status SendClientDisconnect()
        {
            _performanceMonitor.Reset();
         
            try
            {
                // Set up the web request
                var iRequest = WebRequest.Create(_baseUrl + _connectSuffix + "/" + _id);
                iRequest.Method = "DELETE";
                iRequest.Timeout = 2000;

                // Send the client disconnect message to the central
                using (var resp = iRequest.GetResponse())
                {
                    using (var responseReader = new StreamReader(resp.GetResponseStream()))
                    {
                        var pResponse = JsonDataContractDeserializer.Instance.DeserializeFromStream<ApplDisconnectResponse>(responseReader.BaseStream);
                        responseReader.Close();
                    }
                    resp.Close();
                }

                return Status.Success;
            }
            catch (WebException e)
            {
                if (e.Response != null) e.Response.Close();
                Console.WriteLine(e.Message);
                return Status.Failure;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return Status.Error;
            }
        }

        /// <summary>
        /// Tell central that this client wants to send a sharing invite
        /// </summary>
        /// <param name="invite"></param>
        /// /// <param name="screenRes"></param>
        public Status SendSharingInvite(string invite, Tuple<int,int> screenRes)
        {
            var idForThisClient = _id;

            // create the sharing invite message for the central to tell it a sharing invite for this client is open.
            var sharingInvite = new SharingInvite(invite, screenRes.Item1, screenRes.Item2);

            try
            {
                WebRequest iRequest = WebRequest.Create(_baseUrl + _shareSuffix + "/" + idForThisClient);
                iRequest.Method = "POST";
                iRequest.ContentType = "text/json";

                using (var writer = new StreamWriter(iRequest.GetRequestStream()))
                {
                    JsonDataContractSerializer.Instance.SerializeToStream(sharingInvite, writer.BaseStream);
                    writer.Close();
                }

                using (var resp = iRequest.GetResponse())
                {
                    using (var responseReader = new StreamReader(resp.GetResponseStream()))
                    {
                        var pResponse = JsonDataContractDeserializer.Instance.DeserializeFromStream<SharingInviteResponse>(responseReader.BaseStream);
                        responseReader.Close();
                    }
                    resp.Close();
                }

                return Status.Success;
            }
            catch (WebException e)
            {
                if (e.Response != null) e.Response.Close();
                Console.WriteLine(e.Message);
                return Status.Failure;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return Status.Error;
            }
        }

        /// <summary>
        /// Tell central that this client is no longer sharing.
        /// </summary>
        /// <returns></returns>
        public Status DeleteSharingSession()
        {
            var idForThisClient = _id;
            
            try
            {
                WebRequest iRequest = WebRequest.Create(_baseUrl + _shareSuffix + "/" + idForThisClient);
                iRequest.Method = "DELETE";

                using (var resp = iRequest.GetResponse())
                {
                    resp.Close();
                }

                return Status.Success;
            }
            catch (WebException e)
            {
                if (e.Response != null) e.Response.Close();
                Console.WriteLine(e.Message);
                return Status.Failure;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return Status.Error;
            }
        }

        public string GetViewerInvite()
        {
            var idForThisClient = _id;
            string viewerInvite = null;
            
            try
            {
                WebRequest iRequest = WebRequest.Create(_baseUrl + _shareSuffix + "/" + idForThisClient);
                iRequest.Method = "GET";

                using (var resp = iRequest.GetResponse())
                {
                    using (var responseReader = new StreamReader(resp.GetResponseStream()))
                    {
                        var response = JsonDataContractDeserializer.Instance.DeserializeFromStream<SharingInviteResponse>(responseReader.BaseStream);
                        viewerInvite = response.ViewerInvite;
                        responseReader.Close();
                    }
                    resp.Close();
                }

                if (!string.IsNullOrEmpty(viewerInvite))
                {
                    var status = DeleteSharingSession();
                    if (Status.Success == status)
                    {
                        return viewerInvite;
                    }
                }

                return null;
            }
            catch (WebException e)
            {
                if (e.Response != null) e.Response.Close();
                Console.WriteLine(e.Message);
                return null;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
            
        }

        public Status UpdateScreenSharingState(bool isClientSharing)
        {
            var ids = new[] { _id };
            var isSharings = new[] { Convert.ToString(isClientSharing) };

            var state = new ScreenSharingState();
            state.Ids = ids;
            state.IsSharings = isSharings;

            try
            {
                WebRequest iRequest = WebRequest.Create(_baseUrl + "/appl_clients/screen_sharing_state");
                iRequest.Method = "PUT";
                iRequest.ContentType = "text/json";

                using (var writer = new StreamWriter(iRequest.GetRequestStream()))
                {
                    JsonDataContractSerializer.Instance.SerializeToStream(state, writer.BaseStream);
                    writer.Close();
                }

                using (var resp = iRequest.GetResponse())
                {
                    resp.Close();
                }

                return Status.Success;
            }
            catch (WebException e)
            {
                if (e.Response != null) e.Response.Close();
                Console.WriteLine(e.Message);
                return Status.Failure;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return Status.Error;
            }
        }
    }
}
