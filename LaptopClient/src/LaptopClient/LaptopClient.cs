using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;

using MessagesLibrary;
using SecurityTokenCreator; 
using Appliance.Events;
using AplLogger;

namespace LaptopClient {
    public enum Status {
        Success = 0,
        Failure = 1,
        BadPassword = 2,
        Error = 3,
        NoResource = 4,
        NameResolutionFailure = 5,
    };
    
    public enum ReconnectState {
        Connected = 0,
        Reconnecting = 1,
        ReconnectFail = 2,
        ReconnectTimeout = 3,
    };
    
    public class LaptopClientScreenSharingState {
        public bool IsInitiatingSharing { get; private set; }
        public bool IsSharing { get; private set; }
        public bool IsSharingPrev { get; private set; }

        public EventHandler OnBoardInitiatedStopScreenSharing;
        public EventHandler OnBoardInitiatedStartScreenSharing;

        public LaptopClientScreenSharingState () {
            IsInitiatingSharing = false;
            IsSharing = false;
            IsSharingPrev = false;
        }

        public void InitiateScreenSharing () {
            IsInitiatingSharing = true;
        }

        public void CancelInProgressScreenSharingInitiation () {
            IsInitiatingSharing = false;
        }

        public void AbortScreenSharing () {
            IsInitiatingSharing = false;
            IsSharing = false;
        }

        public void SettingUpScreenSharing () {
            IsSharing = true; //starting connection
            IsInitiatingSharing = false;
        }

        public void ProcessNewScreenSharingState (bool newSharingState) {
            // if new state different than current state
            // 1) new state is stopped and we are in process of setting up sharing or are currently sharing, then trigger event stopping sharing on board
            // 2) new state is started and we are not in process of setting up share and we are not sharing, then trigger event to start sharing on board
            ApplianceLogger.LogMessage (EntryType.Trace, String.Format ("LaptopClientScreenSharingState.LaptopClientScreenSharingState: IsSharing: {1} IsInitiatingSharing: {0} newSharingState: {2} IsSharingPrev: {3}", IsInitiatingSharing, IsSharing, newSharingState, IsSharingPrev));
            if (newSharingState != IsSharingPrev) {
                if ((IsInitiatingSharing || IsSharing) && !newSharingState) {
                    OnBoardInitiatedStopScreenSharing.RaiseEvent (this, new System.EventArgs ());
                }
                else if ((!IsInitiatingSharing && !IsSharing) && newSharingState) {
                    OnBoardInitiatedStartScreenSharing.RaiseEvent (this, new System.EventArgs ());
                }
                IsSharingPrev = newSharingState;
            }
            else {
                if (IsInitiatingSharing && !newSharingState && !IsSharingPrev) { //server initiated connection getting canceled
                    OnBoardInitiatedStopScreenSharing.RaiseEvent (this, new System.EventArgs ());
                    IsInitiatingSharing = false;
                }
            }
        }
    }

    public interface ILaptopClient {
        /** Event for when client is disconnected from board side */
        event EventHandler<RemoteDisconnectArgs> RemoteClientDisconnect;

        /** Event for when the board initiates screen sharing.
          * Kept for legacy non-push client support.
          */
        event EventHandler RemoteClientShare;

        /** Carries the viewer invitation; used to tell the client
          * to start screensharing.
          */
        event EventHandler<ClientShareArgs> ReplyClientShareEvent;

        /** Event for when the board cancels the sharing session.
          */
        event EventHandler RemoteClientShareCancelled;

        /** Synchronous API to connect to the appliance's SharingServer. */
        ConnectStatus Connect (string username, string password, Bitmap image, out Tuple<int, int> boardResolution);

        /** Stop the connection to the SharingServer. */
        void Disconnect ();

        void DisconnectAsync ();

        /** Initiate a sharing session with the appliance by sending the
          * invitation to the appliance's SharingServer.
          */
        void Share (string invitation, Tuple<int, int> sharerDisplayResolution);

        /// Ask to cancel the sharing session.
        void StopShare ();

        /// Debug method used to stop the current idle status query task.
        void DebugStopStatusQuery ();

        /// Debug method used to start the current idle status query task.
        void DebugStartStatusQuery ();

        void Terminate ();
    }

    // Factory interface to generate ILaptopClients for sessions.
    public interface ILaptopClientFactory {
        ILaptopClient Create (string ip);    
    };

    public class LaptopClient : ILaptopClient {
        public event EventHandler<RemoteDisconnectArgs> RemoteClientDisconnect;
        public event EventHandler RemoteClientShare;
        public event EventHandler<ClientShareArgs> ReplyClientShareEvent;
        public event EventHandler RemoteClientShareCancelled;

        public const long ConnectionTimeoutInMillsec = 120 * 1000; //2 min long
        private ICommClient _commClient;
        
        private Thread _statusWorker;
        private EventWaitHandle _statusHandle = new EventWaitHandle (initialState: false, mode: EventResetMode.ManualReset);
        private TimeSpan _pollingPeriod = new TimeSpan ();
        private bool _isTerminated = false;

        private LaptopClientScreenSharingState _screenSharingState = new LaptopClientScreenSharingState ();

        #region private_methods
        /** Runs one pass of the status worker: polls the client status and,
          * while sharing is being initiated, checks for the viewer invitation.
          */
        private void RunOnceClientStatusWorker () {
            CheckAndHandleClientStatus (); //called by each thread
            if (_screenSharingState.IsInitiatingSharing) {
                CheckAndHandleReplyClientShareMessage ();
            }
        }
        #endregion

        #region public_methods
        /** Construct the client with a polling period, and the client
          * side socket interface we're going to operate through.
          */
        public LaptopClient (int pollingPeriod, ICommClient commClient) {
            _commClient = commClient;
            _screenSharingState.OnBoardInitiatedStartScreenSharing += new EventHandler (HandleStartScreenSharingEvent);
            _screenSharingState.OnBoardInitiatedStopScreenSharing += new EventHandler (HandleStopScreenSharingEvent);
            StartPollingThread (pollingPeriod);
        }

        /** Private constructor - called for test only */
        private LaptopClient (ICommClient client) {
            _commClient = client;
            _screenSharingState.OnBoardInitiatedStartScreenSharing += new EventHandler (HandleStartScreenSharingEvent);
            _screenSharingState.OnBoardInitiatedStopScreenSharing += new EventHandler (HandleStopScreenSharingEvent);
        }

        /** Factory method for LaptopClient exclusively for use in tests! */
        static private LaptopClient CreateInstanceForTest (ICommClient client) {
            return new LaptopClient (client);
        }

        // Pause the polling thread.
        public void DebugStopStatusQuery () {
            _statusHandle.Reset ();
        }

        // Un-pause the polling thread if running.
        public void DebugStartStatusQuery () {
            _statusHandle.Set ();
        }


        void StartPollingThread (int pollingPeriod) {
            _pollingPeriod = new TimeSpan (days: 0, hours: 0, minutes: 0, seconds: 0, milliseconds: pollingPeriod);
            pollperiod = pollingPeriod;
            ResumePollingThread ();
        }

        void StopPollingThread () {
            Terminate (); //terminates thread
            _statusWorker.Join ();
        }

        void ResumePollingThread () {
            _statusWorker = new Thread (ClientStatusWorker);
            _statusWorker.Start ();
            temporary_conn_period_counter = temporary_conn_period;
        }

        long pollperiod;
        long temporary_conn_period = ConnectionTimeoutInMillsec;
        long temporary_conn_period_counter;
        void CheckAndHandleClientStatus () {
            long timestart = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            bool isSharing = false;
            Status status = _commClient.GetClientStatus (ref isSharing);

            if (isSharing)
                ApplianceLogger.LogMessage (EntryType.Trace, "CheckAndHandleClientStatus:  client is SHARING");
            else
                ApplianceLogger.LogMessage (EntryType.Trace, "CheckAndHandleClientStatus:  client is NOT SHARING");

            long deltatime = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - timestart;
            
            if ((status == Status.Failure) && (temporary_conn_period_counter == temporary_conn_period)) {
                RemoteDisconnectArgs reconnectargs = new RemoteDisconnectArgs (ReconnectState.Reconnecting);
                this.RemoteClientDisconnect.RaiseEvent (this, reconnectargs);
                if (deltatime > pollperiod) {
                    temporary_conn_period_counter = temporary_conn_period_counter - deltatime;
                    temporary_conn_period_counter = temporary_conn_period_counter - pollperiod;
                }
                else
                    temporary_conn_period_counter = temporary_conn_period_counter - pollperiod;

                if (temporary_conn_period_counter < 0) { //left time not enough for to start next polling
                    temporary_conn_period_counter = 0;
                    return;
                }
                return;
            }

            // if successfully reconnected from server
            else if ((status == Status.Success) && (temporary_conn_period_counter < temporary_conn_period) && (temporary_conn_period_counter >= 0)) {
                RemoteDisconnectArgs reconnectargs = new RemoteDisconnectArgs (ReconnectState.Connected);
                this.RemoteClientDisconnect.RaiseEvent (this, reconnectargs);
                temporary_conn_period_counter = temporary_conn_period;
                return;
            }
            else if ((status == Status.NoResource) && (temporary_conn_period_counter > 0) && (temporary_conn_period_counter < temporary_conn_period)) { //no resource so deleted session
                RemoteDisconnectArgs reconnectargs = new RemoteDisconnectArgs (ReconnectState.ReconnectFail);
                this.RemoteClientDisconnect.RaiseEvent (this, reconnectargs);
                _statusHandle.Reset ();    //need to reconnect, so wait, release this thread.
                temporary_conn_period_counter = temporary_conn_period;
                return;
            }

            if (status == Status.Success) {
                _screenSharingState.ProcessNewScreenSharingState (isSharing);
            }   //record client status
            else {
                if (status != Status.Success) {
                    if (deltatime > pollperiod) {
                        temporary_conn_period_counter = temporary_conn_period_counter - deltatime;
                        temporary_conn_period_counter = temporary_conn_period_counter - pollperiod;
                    }
                    else
                        temporary_conn_period_counter = temporary_conn_period_counter - pollperiod;
                }
                if ((temporary_conn_period_counter < 0) && (status != Status.Success)) {
                    RemoteDisconnectArgs reconnectargs = new RemoteDisconnectArgs (ReconnectState.ReconnectTimeout);
                    this.RemoteClientDisconnect.RaiseEvent (this, reconnectargs);
                    _statusHandle.Reset ();    //need to reconnect, so wait, release this thread.
                    temporary_conn_period_counter = temporary_conn_period;
                }
            }
        }

        void CheckAndHandleReplyClientShareMessage () {
            string invitation = null;
            invitation = _commClient.GetViewerInvite ();
            if (invitation != null && !string.IsNullOrEmpty (invitation)) {
                _screenSharingState.SettingUpScreenSharing();
                ClientShareArgs args = new ClientShareArgs (invitation);
                this.ReplyClientShareEvent.RaiseEvent (this, args);
            }
        }

        void HandleStartScreenSharingEvent (object sender,System.EventArgs args) {
            this.RemoteClientShare.RaiseEvent (this, args); //backward compatible
        }
        void HandleStopScreenSharingEvent (object sender,System.EventArgs args) {
            this.RemoteClientShareCancelled.RaiseEvent (this, args); //backward compatible
            StopShare ();
        }
        #endregion

        /** Polling loop of the status worker thread */
        private void ClientStatusWorker () {
            while (!_isTerminated) {
                _statusHandle.WaitOne ();
                if (_isTerminated)
                    return;

                RunOnceClientStatusWorker ();
                Thread.Sleep (_pollingPeriod); // polling period
            }
        }

        /** Synchronous method for sending client connection.
          */
        public ConnectStatus Connect (String username, String passwd, Bitmap image, out Tuple<int, int> boardResolution) {
            // Convert the Bitmap to a Base64 encoded string
            string b64image;
            using (MemoryStream ms = new MemoryStream ()) {
                image.Save (ms, ImageFormat.Png);
                b64image = Convert.ToBase64String (ms.ToArray ());
                ms.Close ();
            }

            SecurityTokenCreator.SecurityTokenCreator SecurityTokenCreatorObj = new SecurityTokenCreator.SecurityTokenCreator ();
            string SecurityToken = SecurityTokenCreatorObj.CreateToken (SecurityTokenCreator.SecurityTokenCreator.SecurityTokenType.PW_SHA1, passwd, null);

            try {
                _commClient.DeleteSharingSession ();
                Status stat = _commClient.SendClientConnect (username, SecurityToken, b64image, out boardResolution);
                if (stat == Status.Success) // Connect through the comm client
                    _statusHandle.Set (); // Unpause the thread

                // Convert the return status
                ConnectStatus r = ConnectStatus.Success;
                switch (stat) {
                    case Status.Success:
                        r = ConnectStatus.Success;
                        break;
                    case Status.BadPassword:
                        r = ConnectStatus.BadPassword;
                        break;
                    case Status.Error:
                        r = ConnectStatus.Error;
                        break;
                    case Status.Failure:
                        r = ConnectStatus.Failure;
                        break;
                    case Status.NameResolutionFailure:
                        r = ConnectStatus.NameResolutionFailure;
                        break;
                    default:
                        break; 
                }

                return r;
            } catch (Exception e) {
                Console.WriteLine ("LaptopClient::Connect: " + e.Message);
                throw e;
            }
        }

        // Disconnect from the SharingServer
        public void DisconnectAsync () {
            _statusHandle.Reset (); // Pause thread
            _commClient.DeleteSharingSession (); 
            _commClient.SendClientDisconnectAsync ();   // Disconnect through comm client
        }

        // Disconnect from the SharingServer
        public void Disconnect () {
            _statusHandle.Reset (); // Pause thread
            _commClient.DeleteSharingSession ();
            Status stat = _commClient.SendClientDisconnect (); // Disconnect through comm client
            if (stat == Status.Failure)
                Console.WriteLine ("Already disconnected, doing nothing");
            if (stat == Status.Error) {
                Console.WriteLine ("Client disconnect failed");
                _statusHandle.Set (); // Unpause the thread
            }
        }

        /** SharingServer API to send a sharing invite to the Appliance component.
          */
        public void Share (string inv, System.Tuple<int, int> sharerDisplayResolution) {
            if (_screenSharingState.IsInitiatingSharing || _screenSharingState.IsSharing) { //already sharing, do nothing
                Console.WriteLine ("LCL::Share: Already initiated or currently sharing.  Doing no-op");
                return;
            }

            _statusHandle.Reset ();
            _commClient.DeleteSharingSession ();
            _screenSharingState.InitiateScreenSharing ();

            Status stat = _commClient.UpdateScreenSharingState (isSharing: true);
            if (stat == Status.Failure) {
                Console.WriteLine ("Invalid data for sharing state flag update");
                _screenSharingState.CancelInProgressScreenSharingInitiation ();
                _statusHandle.Set ();
                return;
            }
            else if (stat == Status.Error) {
                Console.WriteLine ("Update of sharing state flag failed");
                _screenSharingState.CancelInProgressScreenSharingInitiation ();
                _statusHandle.Set ();
                return;
            }
            stat = _commClient.SendSharingInvite (inv, sharerDisplayResolution);
            if (stat == Status.Failure) { //already sharing, do nothing
                Console.WriteLine ("Already sharing, doing nothing");
                _screenSharingState.CancelInProgressScreenSharingInitiation ();
                _statusHandle.Set ();
                return;
            }
            else if (stat == Status.Error) {
                Console.WriteLine ("Client share failed");
                _screenSharingState.CancelInProgressScreenSharingInitiation ();
                _statusHandle.Set ();
                return;
            }
            _statusHandle.Set ();
        }

        /** Ask to stop sharing.
          */
        public void StopShare () {
            bool isInitiatingSession = _screenSharingState.IsInitiatingSharing;

            _screenSharingState.AbortScreenSharing ();
            Status stat = _commClient.UpdateScreenSharingState (isSharing: false);
            if (stat == Status.Failure) {
                Console.WriteLine ("Invalid data for sharing state flag update");
            }
            else if (stat == Status.Error) {
                Console.WriteLine ("Update of sharing state flag failed");
            }

            if (isInitiatingSession) {
                stat = _commClient.DeleteSharingSession ();
                if (stat == Status.Failure) {
                    Console.WriteLine ("Invalid data for sharing state flag update");
                    return;
                }
                else if (stat == Status.Error) {
                    Console.WriteLine ("Update of sharing state flag failed");
                    return;
                }
            }
        }

        public void Terminate () {
            _isTerminated = true;
            _statusHandle.Set ();
        }
    }

    public enum ConnectStatus {
        Success = 0,
        Failure = 1,
        BadPassword = 2,
        Error = 3,
        NameResolutionFailure = 4
    };

    public interface ICommClient {
        /** Send a command to the appliance to disconnect from the server */
        Status SendClientDisconnect ();
        void SendClientDisconnectAsync ();

        /** Send a client connect with the user name, the password token,
          * and the Base64 encoded image. Also returns the resolution of the board.
          */
        Status SendClientConnect (string username, string passwd, string b64image, out Tuple<int, int> boardResolution);

        /** Poll the client status */
        Status GetClientStatus (ref bool isSharing);

        /** Send the sharing invitation together with the sharer's screen resolution. */
        Status SendSharingInvite (string invite, Tuple<int, int> screenRes);

        /** Returns the viewer invitation, or null if none was received. */
        string GetViewerInvite ();

        /** Update the client screen sharing state */
        Status UpdateScreenSharingState (bool isSharing);

        /** Delete this sharing session */
        Status DeleteSharingSession ();
    }
}

namespace LaptopClient.Interfaces {
    public interface ICommClientPerformanceMonitor {
        void Reset ();
        void GetClientStatusBegin ();
        void GetClientStatusEnd (bool success, TimeSpan serverProcessingTime);
    }
}
