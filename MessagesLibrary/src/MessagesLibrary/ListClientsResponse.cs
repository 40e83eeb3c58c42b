/*
 * Holds three separate string arrays, and nothing here ties their lengths together.
 */
using System;

namespace MessagesLibrary
{
    public class ListClientsResponse
    {
        public String[] Ids { get; set; }
        public String[] Counts { get; set; }
        public String[] IsSharings { get; set; }
    }
}
