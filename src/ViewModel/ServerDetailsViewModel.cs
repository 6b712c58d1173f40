using iPrint.Common.Authorize;
using iPrint.Common.Logging;
using iPrint.Common.MVVM;
using iPrint.Common.Net;
using iPrintManage.Common;
using iPrintManage.Localization;
using iPrintManage.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using iPrint.Common.Print;
using System.Windows.Input;
using iPrint.Common.MVVM.DialogService;
using System.Threading.Tasks;

namespace iPrintManage.ViewModel
{
    /// <summary>
    /// Server details view model
    /// </summary>
    public class ServerDetailsViewModel : UCBaseViewModel
    {
        private ObservableCollection<PSMInfo> _psmNodeList;
        private PSMInfo _selectedPSM;

        /// <summary>
        /// Print Server Details
        /// </summary>
        public iPrintServer PrintServer => Controller.PrintServer;

        /// <summary>
        /// Server.
        /// </summary>
        public string ServerName => PrintServer.ServerHostname;

        /// <summary>
        /// These read through PrintServer.ServerInfo, so they need a server that has already been
        /// loaded.
        /// </summary>
        public string PSMHostname => PrintServer.ServerInfo.PSMServiceConfig.DSServiceHostName;
        public string DriverStoreName => PrintServer.ServerInfo.IDSServiceConfig.DSObjectName;

        /// <summary>
        /// Get User Name
        /// </summary>
        public string UserName
        {
            get
            {
                string user = "";

                // Gives an empty string rather than a stale name when the context is not
                // authenticated.
                if (PrintServer.Context.Authenticated)
                    user = PrintServer.Context.UserName;

                return user;
            }
        }

        public ObservableCollection<PSMInfo> PSMNodeList
        {
            get { return _psmNodeList; }
        }

        public PSMInfo SelectedPSM
        {
            // A null from the view is ignored, so clearing the list selection never changes the
            // print manager.
            set
            {
                if (value != null)
                {
                    _selectedPSM = value;

                    // Change print manager at global level
                    ChangePrintManager();
                }
            }
            get
            {
                return _selectedPSM;
            }
        }

        private ICommand _logoutCommand;
        public ICommand LogoutCommand
        {
            get
            {
                if (_logoutCommand == null)
                {
                    _logoutCommand = new RelayCommand(() =>
                    {
                        this.DoLogoutServer();
                    });
                }
                return _logoutCommand;
            }
        }

        public System.Action DoLogoutServer;
        public System.Action DoRefreshServer;

        /// <summary>
        /// Reads PrintServer at construction, so the controller must already hold a logged-in
        /// server.
        /// </summary>
        public ServerDetailsViewModel()
        {
            PreparePSMList();
        }

        void PreparePSMList()
        {
            List<PSMInfo> psmNodeList = new List<PSMInfo>();

            foreach (PSMInfo psmInfo in PrintServer.PSMList)
            {
                // The local PSM is skipped here because it is inserted separately at index 0,
                // which avoids a duplicate.
                if (psmInfo.IsLocalRunningPSM)
                    continue;

                // Only active PSMs are added to the PSM Node list,
                // so that the client can not connect to a PSM in another state (e.g. migrating).
                if (psmInfo.PsmStatus != iPrint.Common.Print.PSMStatus.ACTIVE)
                    continue;

                psmNodeList.Add(psmInfo);
            }

            // Add local running PSM info as the first node,
            // so that default first
            psmNodeList.Insert(0, PrintServer.LocalRunningPSM);

            _psmNodeList = new ObservableCollection<PSMInfo>(psmNodeList);

            // By default show as Local Running PSM
            _selectedPSM = _psmNodeList[0];
        }


        /// <summary>
        /// DoRefreshServer must be assigned before any selection change, or this throws.
        /// </summary>
        public void ChangePrintManager()
        {
            PrintServer.ChangeCurrentPsm(this._selectedPSM);

            // Refresh the Pages
            this.DoRefreshServer();
        }

        /// <summary>
        /// Refresh of page view
        /// </summary>
        /// <returns></returns>
        public override async Task RefreshViewModel()
        {
            await base.RefreshViewModel();
        }
    }
}
