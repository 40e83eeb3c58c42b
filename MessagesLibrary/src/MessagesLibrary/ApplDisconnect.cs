/*
 * Carries a single string Id, null until a caller assigns it.
 */
using System;

namespace MessagesLibrary
{
    public class ApplDisconnect
    {
        public String Id { get; set; }
    }
}
