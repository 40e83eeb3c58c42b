/*
 * Carries the viewer invitation string as the payload of a sharing event.
 */
using System;

namespace LaptopClient
{
    public class ClientShareArgs : EventArgs
    {
        public string ViewerInvitation { get; set; }

        public ClientShareArgs(string viewerInvitation)
        {
            ViewerInvitation = viewerInvitation;
        }
    }
}
