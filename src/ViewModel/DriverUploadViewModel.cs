/*
 * Groups the Windows, Mac and Linux driver upload tabs, each with its own view model created
 * together with this one. A refresh awaits the three tabs one after another in that order and then
 * the base refresh, so a slow tab delays the ones after it.
 */
using iPrint.Common.Net;
using iPrint.Common.Print;
using iPrint.Common.Utils;
using iPrint.Common.MVVM;
using iPrintManage.Common;
using iPrintManage.Localization;
using System;
using System.Threading.Tasks;
using iPrint.Common.MVVM.DialogService;

namespace iPrintManage.ViewModel
{
    public class DriverUploadViewModel : UCBaseViewModel
    {
        public WinDriverViewModel WinDriverTab
        {
            get { return _winDriverVM; }
        }

        private WinDriverViewModel _winDriverVM = new WinDriverViewModel();

        public MacDriverViewModel MacDriverTab
        {
            get { return _macDriverVM; }
        }

        private MacDriverViewModel _macDriverVM = new MacDriverViewModel();

        public LinuxDriverViewModel LinuxDriverTab
        {
            get { return _linuxDriverVM; }
        }

        public override async Task RefreshViewModel()
        {
            // If one tab's refresh throws, the later tabs and the base refresh do not run.
            await WinDriverTab.RefreshViewModel();
            await MacDriverTab.RefreshViewModel();
            await LinuxDriverTab.RefreshViewModel();
            await base.RefreshViewModel();
        }

        /// <summary>
        /// This is a field initializer, so it runs before the constructor body no matter where it
        /// sits in the class.
        /// </summary>
        private LinuxDriverViewModel _linuxDriverVM = new LinuxDriverViewModel();

        public DriverUploadViewModel()
            : base()
        {
        }
    }
}
