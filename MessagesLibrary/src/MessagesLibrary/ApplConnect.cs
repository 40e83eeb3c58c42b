/*
 * Five settable string properties of a connect message; each starts null until set.
 */
using System;

namespace MessagesLibrary
{
    public class ApplConnect
    {
        public String Name { get; set; }
        public String Password { get; set; }
        public String Picture { get; set; }
        public String Id { get; set; }
        public String OrgAuthorization { get; set; }
    }
}
