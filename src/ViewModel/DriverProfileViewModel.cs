/*
 * Wraps the driver profile tab, holding one profile-list view model that is created with it.
 * Refreshing the tab just refreshes that list.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Threading.Tasks;

using iPrint.Common;
using iPrint.Common.Logging;
using iPrint.Common.MVVM;
using iPrint.Common.MVVM.DialogService;
using iPrint.Common.Net;
using iPrint.Common.Print;
using iPrint.Common.Utils;

using iPrintManage.Common;
using iPrintManage.Localization;


namespace iPrintManage.ViewModel
{   
    public class DriverProfileViewModel : UCBaseViewModel
    {
        public ListProfileViewModel ListProfileVM
        {
            get { return _listProfilesVM; }
        }

        private ListProfileViewModel _listProfilesVM = new ListProfileViewModel();

        public DriverProfileViewModel()
            : base()
        {
        }

        /// <summary>
        /// Unlike the driver upload tab, this refresh does not call the base RefreshViewModel.
        /// </summary>
        public override async Task RefreshViewModel()
        {
            await _listProfilesVM.RefreshViewModel();
        }

    }
}
