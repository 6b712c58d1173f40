// Stand-in for the client library's network layer: statuses, the user's context and the
// communicator, answering from the in-memory server of StandInServer.cs.
using iPrint.Common.Authorize;
using iPrint.Common.Print;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace iPrint.Common.Net
{
    public enum iStatus
    {
        SUCCESS,
        FAILURE,
        UNRESOLVED,
        UNREACHABLE,
        UNAUTHORIZED,
        NOT_LOGGED_IN,
        CANCELLED,
        CLIENT_ERR_NOT_FOUND,
        CLIENT_ERR_CONFLICT
    }

    public enum iResult
    {
        RESULT_SUCCESS,
        RESULT_FAILURE
    }

    public class iReturnStatus
    {
        public iStatus Status { get; private set; }
        public iResult Result { get; private set; }
        public int IppStatusCode { get; private set; }
        public object ReturnObject { get; set; }
        public bool IsSuccess => Result == iResult.RESULT_SUCCESS;

        public static iReturnStatus SuccessStatus()
        {
            return new iReturnStatus();
        }

        public static iReturnStatus ErrorStatus()
        {
            return ErrorStatus(iStatus.FAILURE);
        }

        internal static iReturnStatus ErrorStatus(iStatus status, int ippStatusCode = 0)
        {
            iReturnStatus returnStatus = new iReturnStatus();
            returnStatus.SetStatus(status, ippStatusCode);
            return returnStatus;
        }

        public void SetStatus(iStatus status, int ippStatusCode)
        {
            Status = status;
            IppStatusCode = ippStatusCode;
            Result = status == iStatus.SUCCESS ? iResult.RESULT_SUCCESS : iResult.RESULT_FAILURE;
        }
    }

    public class UserProfile
    {
        public string UserName { get; }
        public string Password { get; }

        /// <summary>
        /// The server and the last argument are not kept here.
        /// </summary>
        public UserProfile(string server, string userName, string password, object certificate)
        {
            UserName = userName;
            Password = password;
        }
    }

    public class iPrintContext
    {
        private UserProfile _userProfile;

        public bool Authenticated { get; private set; }
        public string UserName => _userProfile?.UserName;

        public UserProfile GetUserProfile()
        {
            return _userProfile;
        }

        internal void SetUser(UserProfile userProfile)
        {
            _userProfile = userProfile;
            Authenticated = true;
        }
    }

    public class iPrintCommunicator
    {
        private static readonly iPrintCommunicator _current = new iPrintCommunicator();
        private readonly iPrintContext _context = new iPrintContext();

        public static iPrintCommunicator GetCurrent()
        {
            return _current;
        }

        public iPrintContext GetContext()
        {
            return _context;
        }

        /// <summary>
        /// Lists the printers of the server that the user is logged in to.
        /// </summary>
        public Task<iReturnStatus> IPPGetPrinterList(string serverHostname, List<IPPPrinter> printers)
        {
            if (!_context.Authenticated || !StandInServer.IsThisMachine(serverHostname))
            {
                return Task.FromResult(iReturnStatus.ErrorStatus(iStatus.NOT_LOGGED_IN));
            }
            foreach (StandInServer.Device device in StandInServer.Devices)
            {
                printers.Add(new IPPPrinter(device));
            }
            return Task.FromResult(iReturnStatus.SuccessStatus());
        }
    }
}
