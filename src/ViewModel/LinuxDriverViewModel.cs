/*
 * Presents the Linux printer drivers for management by specializing ManageDriverViewModel. It
 * reports a single supported OS type, serves its driver collection through GetPrinterDrivers, and
 * sends uploads through the inherited PpdGetUploadDriverZIP. DoRefreshData fills a fresh list from
 * DriverStore for OSTypeId.LINUX, swaps it in, and only then awaits the base refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using iPrint.Common;
using iPrint.Common.Application;
using iPrint.Common.MVVM;
using iPrint.Common.Print;
using iPrint.Common.Net;
using iPrintManage.Common;
using iPrintManage.Localization;
using iPrintManage.Model;
using iPrintManage.View;

namespace iPrintManage.ViewModel
{
    public class LinuxDriverViewModel : ManageDriverViewModel
    {
        private PlatformOSType[]? _linuxOSTypes = new PlatformOSType[] { PlatformOSType.Get(OSTypeId.LINUX) };
        private ObservableCollection<PrinterDriverInfo>? _linuxDrivers = new ObservableCollection<PrinterDriverInfo>();

        public LinuxDriverViewModel() : base()
        {
        }

        protected override ObservableCollection<PlatformOSType> GetSupportedOSTypes()
        {
            // A new collection is built from the one-element array on every call, so callers
            // cannot alter the stored OS types.
            return new ObservableCollection<PlatformOSType>(_linuxOSTypes);
        }

        protected override ObservableCollection<PrinterDriverInfo> GetPrinterDrivers()
        {
            return _linuxDrivers;
        }

        protected override bool GetUploadDriverZIP(ref string zippedFilePath, ref UploadResourceInfo uploadInfo)
        {
            return PpdGetUploadDriverZIP(ref zippedFilePath, ref uploadInfo);
        }

        protected override bool IsUploadSupported()
        {
            return true;
        }

        protected override async Task DoRefreshData()
        {
            List<PrinterDriverInfo> drivers = new List<PrinterDriverInfo>();
            LastStatus = await DriverStore.GetPrinterDrivers(OSTypeId.LINUX, drivers);
            // The collection is replaced rather than updated in place, and this happens whatever
            // status LastStatus received. Anyone holding the instance returned earlier by
            // GetPrinterDrivers keeps the old list.
            _linuxDrivers = new ObservableCollection<PrinterDriverInfo>(drivers);
            await base.DoRefreshData();
        }

        public override async Task RefreshViewModel()
        {
            await base.RefreshViewModel();
        }
    }
}
