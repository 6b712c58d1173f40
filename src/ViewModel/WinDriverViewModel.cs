/*
 * Supplies the Windows-specific parts of the driver management base. It offers the x64 and x86 OS
 * types, keeps a separate driver list for each, and returns the list that matches the selected
 * DriverOSType. It builds the upload description from the driver ZIP chosen through
 * iPrintClientAccess. A refresh fetches both architectures from the driver store before handing
 * off to the base refresh.
 */
using iPrint.Common.Application;
using iPrint.Common.Globals;
using iPrint.Common.MVVM;
using iPrint.Common.MVVM.ViewModel;
using iPrint.Common.Print;
using iPrintManage.Common;
using iPrintManage.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace iPrintManage.ViewModel
{
    /// <summary>
    /// Windows printer driver management view model
    /// </summary>
    public class WinDriverViewModel : ManageDriverViewModel
    {
        PlatformOSType[] _windowsOSTypes = new PlatformOSType[]
        {
            PlatformOSType.Get(OSTypeId.OS_Windows_x64),   // Windows 64-bit
            PlatformOSType.Get(OSTypeId.OS_Windows_x86)   // Windows 32-bit
        };

        ObservableCollection<PrinterDriverInfo> _winDrivers_x86 = new ObservableCollection<PrinterDriverInfo>();
        ObservableCollection<PrinterDriverInfo> _winDrivers_x64 = new ObservableCollection<PrinterDriverInfo>();

        /// <summary>
        /// window driver view model default constructor
        /// </summary>
        public WinDriverViewModel()
            : base()
        {
        }

        protected override ObservableCollection<PlatformOSType> GetSupportedOSTypes()
        {
            // A new collection is built from the array on each call, with x64 listed before x86.
            return new ObservableCollection<PlatformOSType>(_windowsOSTypes);
        }

        protected override ObservableCollection<PrinterDriverInfo> GetPrinterDrivers()
        {
            ObservableCollection<PrinterDriverInfo> printerDriverInfos = null;

            if (DriverOSType != null)
            {
            // A null DriverOSType yields null. Any OS type other than x64, x86 included, yields
            // the x86 list.
            if (DriverOSType.OS_Id == OSTypeId.OS_Windows_x64)
            {
                printerDriverInfos = _winDrivers_x64;
            }
            else
            {
                printerDriverInfos = _winDrivers_x86;
            }
            }

            return printerDriverInfos;
        }

        /// <summary>
        /// Returns true only when the ZIP lookup succeeds and produces a non-empty path. In every
        /// other case uploadInfo is left as it was passed in. On success the driver name fills both
        /// the name and the nickname.
        /// </summary>
        protected override bool GetUploadDriverZIP(ref string zippedFilePath, ref UploadResourceInfo uploadInfo)
        {
            bool result = false;

            string driverName = null;

            // Get the zip file path
            if (iPrintClientAccess.GetWinDriverZIPFile(ref zippedFilePath, ref driverName))
            {
                if (!string.IsNullOrEmpty(zippedFilePath))
                {
                    // Prepare uploadInfo
                    uploadInfo = new UploadResourceInfo();
                    uploadInfo.ResourceType = UploadResourceType.DRIVER_ONLY;
                    uploadInfo.DriverName = driverName;
                    uploadInfo.DriverNickname = driverName;
                    uploadInfo.DriverZipFilePath = zippedFilePath;

                    result = true;
                }
            }

            return result;
        }
        /// <summary>
        /// Check if the driver management supported or not from this machine
        /// </summary>
        /// <returns></returns>
        protected override bool IsUploadSupported()
        {
            bool isSupported = false;

            // Upload is allowed only when the selected OS type equals the Platform OS type. For
            // example, when Platform reports x64, selecting x86 gives false.
            if (DriverOSType.Equals(Platform.OSType))
            {
                isSupported = true;
            }

            return isSupported;
        }
        /// <summary>
        /// Refresh driver data from IPP Servert
        /// </summary>
        /// <returns></returns>
        protected override async Task DoRefreshData()
        {
            List<PrinterDriverInfo> drivers_x86 = new List<PrinterDriverInfo>();
            // A failed x86 fetch is kept as LastStatus even when the x64 call below succeeds.
            var status_x86 = await DriverStore.GetPrinterDrivers(OSTypeId.OS_Windows_x86, drivers_x86);
            // Each refresh replaces the collection instead of filling the old one, so only later
            // calls to GetPrinterDrivers return the new drivers.
            _winDrivers_x86 = new ObservableCollection<PrinterDriverInfo>(drivers_x86);

            List<PrinterDriverInfo> drivers_x64 = new List<PrinterDriverInfo>();
            // LastStatus takes the x64 result first and is then overwritten if the x86 fetch
            // failed.
            LastStatus = await DriverStore.GetPrinterDrivers(OSTypeId.OS_Windows_x64, drivers_x64);
            _winDrivers_x64 = new ObservableCollection<PrinterDriverInfo>(drivers_x64);
            if (!status_x86.IsSuccess)
                LastStatus = status_x86;

            // The base refresh runs only after both lists have been replaced.
            await base.DoRefreshData();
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
