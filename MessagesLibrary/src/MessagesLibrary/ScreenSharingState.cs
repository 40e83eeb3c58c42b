/*
 * Holds Ids and IsSharings as two independent string arrays, both settable.
 */
using System;

namespace MessagesLibrary
{
    public class ScreenSharingState
    {
        public String[] Ids { get; set; }
        public String[] IsSharings { get; set; }
    }
}
