/*
 * Carries a single MeetingId string, null until it is assigned.
 */
using System;

namespace MessagesLibrary
{
    public class ListClients
    {
        public String MeetingId { get; set; }
    }
}
