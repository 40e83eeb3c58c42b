/*
 * Carries one settable string Id and nothing else, null by default.
 */
using System;

namespace MessagesLibrary
{
    public class SharingClientState
    {
        public String Id { get; set; }
    }
}
