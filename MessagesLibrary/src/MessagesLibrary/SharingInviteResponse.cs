/*
 * Holds two invite strings plus the integers ClientXRes and ClientYRes, each settable on its own.
 */
using System;

namespace MessagesLibrary
{
    public class SharingInviteResponse
    {
        public String SharerInvite { get; set; }
        public String ViewerInvite { get; set; }
        public int ClientXRes { get; set; }
        public int ClientYRes { get; set; }
    }
}
