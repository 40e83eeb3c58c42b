/*
 * Wraps one string array Ids, null until a caller assigns it.
 */
using System;

namespace MessagesLibrary
{
    public class ListSharingClientsResponse
	{
        public String[] Ids { get; set; }
	}
}
