/*
 * Provides the main management page, composed of the server details, driver upload and driver
 * profile sections. The page hands its own Logout and RefreshServer to the server details section
 * as callbacks, so actions there reach every section. Logout logs each section out and then the
 * page itself, while refresh updates the sections one at a time.
 */
using System;
using iPrint.Common;
using iPrint.Common.MVVM;
using iPrint.Common.Net;
using iPrint.Common.Print;
using iPrintManage.Common;


namespace iPrintManage.ViewModel
{
    public class iPrintManageMasterPageViewModel : PageViewModel, ILogout
    {
        private ServerDetailsViewModel _serverDetailsVM = new ServerDetailsViewModel();
        public ServerDetailsViewModel ServerDetailsSection
        {
            get { return _serverDetailsVM; }
        }

        private DriverUploadViewModel _driverUploadVM = new DriverUploadViewModel();
        public DriverUploadViewModel DriverUploadTabItem
        {
            get { return _driverUploadVM; }
        }

        private DriverProfileViewModel _driverProfileVM = new DriverProfileViewModel();
        public DriverProfileViewModel DriverProfileTabItem
        {
            get { return _driverProfileVM; }
        }
        public iPrintManageMasterPageViewModel()
            : base(PageId.iPrintManageMasterPage)
        {
            // The callbacks are wired before the first refresh so they are in place when the
            // server details section loads.
            _serverDetailsVM.DoLogoutServer = Logout;
            _serverDetailsVM.DoRefreshServer = RefreshServer;
            // Fill every section once for the print manager that is current at login.
            RefreshServer();
        }

        public void Logout()
        {
            _serverDetailsVM.Logout();
            _driverUploadVM.Logout();
            _driverProfileVM.Logout();

            // The page is logged out only after all three sections have been.
            DoLogoutPage();
        }

        /// <summary>
        /// Because this method is async void, the constructor's call returns at the first await,
        /// and callers cannot await it or observe its exceptions.
        /// </summary>
        public async void RefreshServer()
        {
            await _serverDetailsVM.RefreshViewModel();
            await _driverUploadVM.RefreshViewModel();
            await _driverProfileVM.RefreshViewModel();

        }


    }
}
