/*
 * Login page for the navigator: the form fields are forwarded into one iPrintUser, and each bound
 * flag or message raises a change notification. LoginCommand runs DoLogin, which locks the inputs
 * and awaits ApplicationController's login. On success it invokes the MoveNextPage action that the
 * navigator assigns; on failure it picks a message from the controller's last status. The
 * IDataErrorInfo indexer checks the Server, UserName and Password fields as they are bound.
 */
using iPrint.Common.MVVM;
using iPrint.Common.Net;
using iPrintManage.Common;
using iPrintManage.Localization;
using iPrintManage.Model;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace iPrintManage.ViewModel
{
    /// <summary>
    /// Welcome Page ViewModel to have the input Widget for Login
    /// </summary>
    public class WelcomePageViewModel : PageViewModel, IDataErrorInfo
    {
        private const string STR_COPYRIGHT = "© Copyright 2023 Example Corp.";

        /// <summary>
        /// Enable User Input
        /// </summary>
        private bool _enabledUserInput;
        /// <summary>
        /// Turned off while a login is in flight and back on after a failure, so the fields cannot
        /// change mid-request.
        /// </summary>
        public bool EnabledUserInput
        {
            get
            {
                return _enabledUserInput;
            }
            set
            {
                _enabledUserInput = value;
                OnPropertyChanged("EnabledUserInput");
            }
        }

        /// <summary>
        /// Show Login Failed Message
        /// </summary>
        private bool _showFailedMessage;
        /// <summary>
        /// Reset to false at the start of each attempt, so a message from an earlier failure is
        /// hidden while the new attempt runs.
        /// </summary>
        public bool ShowFailedMessage
        {
            get
            {
                return _showFailedMessage;
            }
            set
            {
                _showFailedMessage = value;
                OnPropertyChanged("ShowFailedMessage");
            }
        }

        /// <summary>
        /// Login Failed Message
        /// </summary>
        private string _loginMessage;
        public string LoginMessage
        {
            get
            {
                return _loginMessage;
            }
            set
            {
                _loginMessage = value;
                OnPropertyChanged("LoginMessage");
            }
        }


        /// <summary>
        /// String representing the copyright.
        /// </summary>
        public string CopyrightString => STR_COPYRIGHT;

        /// <summary>
        /// The Server, UserName and Password properties read and write this object, so the values
        /// sent at login are whatever the bindings last stored here.
        /// </summary>
        private iPrintUser IPPUser
        {
            get { return _ippUser; }
        }

        /// <summary>
        /// Server.
        /// </summary>
        public string Server
        {
            get { return IPPUser.Server; }
            set
            {
                IPPUser.Server = value;
            }
        }

        /// <summary>
        /// Get User Name
        /// </summary>
        public string UserName
        {
            get { return IPPUser.UserName; }
            set
            {
                IPPUser.UserName = value;
            }
        }

        /// <summary>
        /// Gets or sets user Password.
        /// </summary>
        public string Password
        {
            get { return IPPUser.Password; }
            set
            {
                IPPUser.Password = value;
            }
        }

        private ICommand _loginCommand;
        public ICommand LoginCommand
        {
            get
            {
                if (_loginCommand == null)
                    _loginCommand = new RelayCommand<object>(
                        async (o) =>
                        {
                            await DoLogin(o);
                        },
                        (o) =>
                        {
                            return CanLogin();
                        });
                return _loginCommand;
            }
        }

        /// <summary>
        /// Created at field initialisation, before the constructor body runs, so the forwarding
        /// properties never see it unset.
        /// </summary>
        iPrintUser _ippUser = new iPrintUser();

        /// <summary>
        /// WelcomePageViewModel constructor
        /// </summary>
        public WelcomePageViewModel() : base(PageId.WelcomePage)
        {
            // Set through the property so a notification is raised. The message below sets the
            // backing field directly and raises none.
            EnabledUserInput = true;
            _loginMessage = "";
        }

        /// <summary>
        /// Check if login is possible
        /// </summary>
        /// <returns></returns>
        private bool CanLogin()
        {
            // Returns true in every case, so this check never disables LoginCommand.
            return true;
        }

        /// <summary>
        /// Do login command
        /// </summary>
        /// <returns></returns>
        private async Task<bool> DoLogin(object obj)
        {
            // Only an explicit false argument skips the login; null or any non-bool argument
            // counts as a request to log in.
            bool result = true;
            // default : need to login, else no need to login
            if (obj is bool)
            {
                result = (bool)(obj);
            }

            if (result)
            {
                ShowFailedMessage = false;
                LoginMessage = "";
                EnabledUserInput = false;
                result = await ApplicationController.Current.iPrintAdminLogin(this.Server, this.UserName, this.Password);
                if (result)
                {
                    // The navigator must assign MoveNextPage before a login succeeds, because the
                    // action is invoked here without a null check.
                    MoveNextPage();
                }
                else
                {
                    ShowFailedMessage = true;

                    iReturnStatus status = ApplicationController.Current.LastStatus;
                    // Unreachable, unresolved and failed connections all report the server as
                    // unreachable. Every other failure status, such as UNAUTHORIZED, is shown as
                    // invalid credentials.
                    if (status.Status == iStatus.UNREACHABLE || status.Status == iStatus.UNRESOLVED || status.Status == iStatus.FAILURE)
                        LoginMessage = Resources.STR_ERROR_SERVER_UNREACHABLE;
                    else
                        LoginMessage = Resources.STR_ERROR_INVALID_CREDENTIALS;
                    EnabledUserInput = true;
                }
                return result;
            }

            return false;
        }

        public string Error
        {
            // Null means the object as a whole carries no error. Only the per-field indexer
            // reports problems.
            get { return null; }
        }

        public string this[string propertyName]
        {
            get
            {
                // The null guard skips validation until the field has been given a value. An empty
                // string then yields "Blank Server", and text that fails the host or IP check
                // yields the second message.
                if (Server != null && propertyName == MemberInfoGetting.GetMemberName(() => Server))
                {
                    if (String.IsNullOrEmpty(Server))
                    {
                        return "Blank Server";
                    }

                    if (!Validators.IsValidHostOrIPAddress(Server))
                    {
                        return "Invalid hostname/IP Address";
                    }
                }
                else if (UserName != null && propertyName == MemberInfoGetting.GetMemberName(() => UserName))
                {
                    if (String.IsNullOrEmpty(UserName))
                    {
                        return "Blank UserName";
                    }

                    if (!Validators.IsValidUserName(UserName))
                    {
                        return "Invalid User Name";
                    }
                }
                else if (Password != null && propertyName == MemberInfoGetting.GetMemberName(() => Password))
                {
                    if (String.IsNullOrEmpty(Password))
                    {
                        return "Blank Password";
                    }
                }
                // Reached for valid values, for null values and for any other property name, so
                // those show no error.
                return null;
            }
        }
    }
}
