/*
 * Wraps one MeetingId string with public get and set access.
 */
using System;

namespace MessagesLibrary
{
    public class ListSharingClients
    {
        public String MeetingId { get; set; }
    }
}
