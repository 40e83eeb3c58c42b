/*
 * Carries one string Id, which stays null unless a caller sets it.
 */
using System;

namespace MessagesLibrary
{
    public class LaptopClientState
    {
        public String Id { get; set; }
    }
}
