using System;
using System.Net;
using System.Text.RegularExpressions;

namespace iPrint.Common.MVVM
{
    /// <summary>
    /// Checks of the login fields.
    /// </summary>
    public static class Validators
    {
        /// <summary>
        /// An IP address, or a host name that DNS could hold.
        /// </summary>
        public static bool IsValidHostOrIPAddress(string address)
        {
            return IPAddress.TryParse(address, out _) || Uri.CheckHostName(address) == UriHostNameType.Dns;
        }

        /// <summary>
        /// A user name has no white space and none of the characters that a directory name forbids.
        /// </summary>
        public static bool IsValidUserName(string userName)
        {
            return Regex.IsMatch(userName, @"^[^\s""/\\\[\]:;|=,+*?<>]+$");
        }
    }
}
