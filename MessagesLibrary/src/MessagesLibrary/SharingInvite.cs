/*
 * Packs an invite string with two integer resolution values, which can be set directly or through
 * a constructor.
 */
using System;

namespace MessagesLibrary {
    public class SharingInvite {
        public String Invite {get; set;}
        public int ClientXRes { get; set; }
        public int ClientYRes { get; set; }
        /// <summary>
        /// Leaves Invite null and both resolutions at zero.
        /// </summary>
        public SharingInvite(){
        }
        public SharingInvite(String inv, int x, int y)
        {
            Invite = inv;
            ClientXRes = x;
            ClientYRes = y;
        }
    }
}
