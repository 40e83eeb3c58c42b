/*
 * Carries the reconnect state as the payload of a remote disconnect event.
 */
using System;

namespace LaptopClient
{
    public class RemoteDisconnectArgs : EventArgs
    {
        public ReconnectState ReconnectStatus { get; set; }

        public RemoteDisconnectArgs(ReconnectState reconnectStatus)
        {
            ReconnectStatus = reconnectStatus;
        }
    }
}
