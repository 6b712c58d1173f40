/*
 * Holds a single application-wide admin session: the print context fetched at startup, the print
 * server from the last login and that login's status. The first read of Current builds it,
 * starting the logger and resetting state; iPrintAdminLogin fills the session and Logout clears
 * it.
 */
using iPrint.Common.Logging;
using iPrint.Common.MVVM;
using iPrint.Common.Net;
using iPrint.Common.Print;
using System.Threading.Tasks;

namespace iPrintManage.Common
{
    public class ApplicationController : IApplicationController, ILogout
    {
        public iReturnStatus LastStatus { get; private set; }
        public iPrintContext Context
        {
            get { return _context; }
        }

        public bool IsLoggedIn
        {
            get { return _isLoggedIn; }
        }

        public iPrintServer PrintServer
        {
            get { return _printServer; }
        }



        public static ApplicationController Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new ApplicationController();
                }
                return _current;
            }
        }

        /// <summary>
        /// Initialized before the constructor body runs, so GetContext can be called on it there.
        /// </summary>
        iPrintCommunicator _communicator = iPrintCommunicator.GetCurrent();
        iPrintContext _context;
        bool _isLoggedIn;
        iPrintServer _printServer;


        static ApplicationController _current;

        private ApplicationController()
        {
            Logger.StartLogger("iPrintManage");

            this._context = _communicator.GetContext();

            this.Reset();



            Logger.Info("ApplicationController initialized...");
        }

        /// <summary>
        /// Drops the server and replaces LastStatus with a fresh success status; shared by
        /// construction and Logout.
        /// </summary>
        private void Reset()
        {
            this._printServer = null;

            LastStatus = iReturnStatus.SuccessStatus();
        }

        /// <summary>
        /// AdminLogin receives the current LastStatus object, which is read afterwards: login
        /// succeeds only when a server comes back and that status reports success.
        /// </summary>
        public async Task<bool> iPrintAdminLogin(string serverAddress, string userName, string password)
        {
            UserProfile user = new UserProfile(serverAddress, userName, password, null);
            _printServer = await iPrintServer.AdminLogin(serverAddress, user, this.LastStatus);
            if (_printServer != null && LastStatus.IsSuccess)
            {
                this._isLoggedIn = true;
                return true;
            }
            else
            {
                this._isLoggedIn = false;
                return false;
            }
        }

        /// <summary>
        /// IsLoggedIn is cleared here because Reset leaves it untouched.
        /// </summary>
        public void Logout()
        {
            this.Reset();

            this._isLoggedIn = false;
        }
    }
}
