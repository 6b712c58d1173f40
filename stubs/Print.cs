// Stand-in for the client library's print types: the server, its print managers (PSMs), driver
// store and driver profiles, all kept in the in-memory server of StandInServer.cs.
using iPrint.Common.Application;
using iPrint.Common.Authorize;
using iPrint.Common.Net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace iPrint.Common.Print
{
    public enum PSMStatus
    {
        ACTIVE,
        Running = ACTIVE,
        Stopped
    }

    public enum iPrinterStatus
    {
        Idle,
        Processing,
        Stopped
    }

    public enum UploadResourceType
    {
        DRIVER_ONLY,
        Ppd,
        MacPPDMetaData,
        MacSoftwareInstaller
    }

    public class PSMInfo
    {
        public string PsmName { get; internal set; }
        public string PsmHostName { get; internal set; }
        public string PsmIppURI { get; internal set; }
        public PSMStatus PsmStatus { get; internal set; }
        public bool IsLocalRunningPSM { get; internal set; }
        public bool IsLocalPSM => IsLocalRunningPSM;
        internal PrintManager PrintManager { get; set; }
    }

    public class ServiceConfig
    {
        public string DSServiceHostName { get; internal set; }
        public string DSObjectName { get; internal set; }
    }

    public class ServerInfo
    {
        public ServiceConfig PSMServiceConfig { get; internal set; }
        public ServiceConfig IDSServiceConfig { get; internal set; }
    }

    public class IPPPrinter
    {
        private readonly StandInServer.Device _device;

        public string PrinterName => _device.Name;
        public string PrinterModel { get; private set; }
        public string GatewayLoadCommand { get; private set; }

        internal IPPPrinter(StandInServer.Device device)
        {
            _device = device;
        }

        /// <summary>
        /// Reads the model and gateway command from the device.
        /// </summary>
        public void RefreshBasicStatus()
        {
            PrinterModel = _device.Model;
            GatewayLoadCommand = _device.GatewayCommand;
        }
    }

    public class PrinterDriverInfo
    {
        public string DriverName { get; set; }
        public PlatformOSType OSType { get; set; }
        public string ResourceURI { get; set; }
        public string ResourceName { get; set; }
        public string ResourceType { get; set; }
        public string PDEName { get; set; }

        internal PrinterDriverInfo Copy()
        {
            return (PrinterDriverInfo)MemberwiseClone();
        }

        public override string ToString()
        {
            return DriverName;
        }
    }

    public class UploadResourceInfo
    {
        public UploadResourceType ResourceType { get; set; }
        public string DriverName { get; set; }
        public string DriverNickname { get; set; }
        public string DriverZipFilePath { get; set; }
    }

    public class DriverProfileId
    {
        public string ProfileName { get; }
        public PlatformOSType ResourceOS { get; }
        public string DriverName { get; }
        public string ResourceURI { get; }
        public string PrinterModel { get; }
        public string CreationTime { get; internal set; }

        public DriverProfileId(string profileName, PlatformOSType resourceOS, string driverName, string resourceURI, string printerModel)
        {
            ProfileName = profileName;
            ResourceOS = resourceOS;
            DriverName = driverName;
            ResourceURI = resourceURI;
            PrinterModel = printerModel;
        }

        public DriverProfileId(DriverProfileId other)
            : this(other.ProfileName, other.ResourceOS, other.DriverName, other.ResourceURI, other.PrinterModel)
        {
            CreationTime = other.CreationTime;
        }
    }

    public class DriverStore
    {
        private readonly Dictionary<OSTypeId, List<PrinterDriverInfo>> _drivers = new Dictionary<OSTypeId, List<PrinterDriverInfo>>();

        public ServiceConfig IDSServiceConfig { get; internal set; }

        internal List<PrinterDriverInfo> DriversOf(OSTypeId os)
        {
            if (!_drivers.TryGetValue(os, out List<PrinterDriverInfo> drivers))
            {
                drivers = new List<PrinterDriverInfo>();
                _drivers[os] = drivers;
            }
            return drivers;
        }

        internal PrinterDriverInfo Find(OSTypeId os, string driverName)
        {
            return DriversOf(os).FirstOrDefault(d => d.DriverName == driverName);
        }

        public Task<iReturnStatus> GetPrinterDrivers(OSTypeId os, List<PrinterDriverInfo> drivers)
        {
            lock (this)
            {
                drivers.AddRange(DriversOf(os).Select(d => d.Copy()));
            }
            return Task.FromResult(iReturnStatus.SuccessStatus());
        }

        /// <summary>
        /// The zip file must exist. On Mac a PPD becomes a "printer-driver", anything else a package.
        /// </summary>
        public Task<iReturnStatus> UploadPrinterResource(OSTypeId os, UploadResourceInfo uploadInfo, string zipFilePath)
        {
            lock (this)
            {
                if (string.IsNullOrEmpty(uploadInfo.DriverNickname) || !File.Exists(zipFilePath))
                {
                    return Task.FromResult(iReturnStatus.ErrorStatus(iStatus.CLIENT_ERR_NOT_FOUND));
                }
                if (Find(os, uploadInfo.DriverNickname) != null)
                {
                    return Task.FromResult(iReturnStatus.ErrorStatus(iStatus.CLIENT_ERR_CONFLICT));
                }
                bool isPackage = os == OSTypeId.Mac && uploadInfo.ResourceType != UploadResourceType.Ppd;
                DriversOf(os).Add(StandInServer.NewDriver(os, uploadInfo.DriverNickname, uploadInfo.DriverName,
                                                          isPackage ? StandInServer.PackageResourceType : StandInServer.DriverResourceType));
            }
            return Task.FromResult(iReturnStatus.SuccessStatus());
        }

        public Task<iReturnStatus> DeletePrinterDriver(OSTypeId os, PrinterDriverInfo driver)
        {
            lock (this)
            {
                return Task.FromResult(Remove(os, driver));
            }
        }

        /// <summary>
        /// Deletes the package and clears the link of the drivers passed with it.
        /// </summary>
        public Task<iReturnStatus> DeleteMacDriverPackage(OSTypeId os, PrinterDriverInfo driverPackage, List<PrinterDriverInfo> associatedDrivers)
        {
            lock (this)
            {
                iReturnStatus status = Remove(os, driverPackage);
                if (status.IsSuccess)
                {
                    foreach (PrinterDriverInfo driver in associatedDrivers)
                    {
                        PrinterDriverInfo stored = Find(os, driver.DriverName);
                        if (stored != null)
                        {
                            stored.PDEName = null;
                        }
                    }
                }
                return Task.FromResult(status);
            }
        }

        /// <summary>
        /// Links the driver to the package, or to none when the package is null.
        /// </summary>
        public Task<iReturnStatus> AssociateMacPPDToPDE(OSTypeId os, PrinterDriverInfo driver, PrinterDriverInfo driverPackage)
        {
            lock (this)
            {
                PrinterDriverInfo stored = Find(os, driver.DriverName);
                if (stored == null || (driverPackage != null && Find(os, driverPackage.DriverName) == null))
                {
                    return Task.FromResult(iReturnStatus.ErrorStatus(iStatus.CLIENT_ERR_NOT_FOUND));
                }
                stored.PDEName = driverPackage?.DriverName;
            }
            return Task.FromResult(iReturnStatus.SuccessStatus());
        }

        private iReturnStatus Remove(OSTypeId os, PrinterDriverInfo driver)
        {
            PrinterDriverInfo stored = driver == null ? null : Find(os, driver.DriverName);
            if (stored == null)
            {
                return iReturnStatus.ErrorStatus(iStatus.CLIENT_ERR_NOT_FOUND);
            }
            DriversOf(os).Remove(stored);
            return iReturnStatus.SuccessStatus();
        }
    }

    public class PrintManager
    {
        private PrinterDriverInfo _hiddenPrinterDriver;

        public string HiddenPA_URI { get; internal set; }
        public DriverProfileService DriverProfileService { get; }

        internal PrintManager()
        {
            DriverProfileService = new DriverProfileService(this);
        }

        internal bool HiddenPrinterReady => _hiddenPrinterDriver != null;

        /// <summary>
        /// Sets up the hidden printer with the driver, which must be in the store for its OS.
        /// </summary>
        public Task<iReturnStatus> UpdateHiddenPAAttributes(PrinterDriverInfo driver, DriverProfileId profile, string gatewayCommand)
        {
            lock (this)
            {
                if (driver.OSType == null || StandInServer.Store.Find(driver.OSType.OS_Id, driver.DriverName) == null)
                {
                    return Task.FromResult(iReturnStatus.ErrorStatus(iStatus.CLIENT_ERR_NOT_FOUND));
                }
                _hiddenPrinterDriver = driver;
            }
            return Task.FromResult(iReturnStatus.SuccessStatus());
        }
    }

    public class DriverProfileService
    {
        /// <summary>
        /// The CLIENT_ERR_CONFLICT detail given when a profile name is already in use.
        /// </summary>
        private const int PROFILE_NAME_IN_USE = 0x0440;

        private readonly PrintManager _printManager;
        private readonly Dictionary<string, KeyValuePair<DriverProfileId, byte[]>> _profiles = new Dictionary<string, KeyValuePair<DriverProfileId, byte[]>>();

        internal DriverProfileService(PrintManager printManager)
        {
            _printManager = printManager;
        }

        public Task<iReturnStatus> ListProfiles(List<DriverProfileId> profiles)
        {
            lock (_profiles)
            {
                profiles.AddRange(_profiles.Values.Select(p => new DriverProfileId(p.Key)));
            }
            return Task.FromResult(iReturnStatus.SuccessStatus());
        }

        public Task<iReturnStatus> CreateProfile(string profileName, DriverProfileId profile, byte[] settings)
        {
            lock (_profiles)
            {
                if (string.IsNullOrEmpty(profileName) || settings == null)
                {
                    return Task.FromResult(iReturnStatus.ErrorStatus(iStatus.FAILURE));
                }
                if (_profiles.ContainsKey(profileName))
                {
                    return Task.FromResult(iReturnStatus.ErrorStatus(iStatus.CLIENT_ERR_CONFLICT, PROFILE_NAME_IN_USE));
                }
                DriverProfileId stored = new DriverProfileId(profileName, profile.ResourceOS, profile.DriverName, profile.ResourceURI, profile.PrinterModel);
                stored.CreationTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _profiles[profileName] = new KeyValuePair<DriverProfileId, byte[]>(stored, settings);
            }
            return Task.FromResult(iReturnStatus.SuccessStatus());
        }

        /// <summary>
        /// Creates the profile on the print manager whose IPP URI is given.
        /// </summary>
        public Task<iReturnStatus> CreateProfile(string psmIppUri, string profileName, DriverProfileId profile, byte[] settings)
        {
            PSMInfo psm = StandInServer.PSMs.FirstOrDefault(p => p.PsmIppURI == psmIppUri && p.PsmStatus == PSMStatus.Running);
            if (psm == null)
            {
                return Task.FromResult(iReturnStatus.ErrorStatus(iStatus.UNREACHABLE));
            }
            return psm.PrintManager.DriverProfileService.CreateProfile(profileName, profile, settings);
        }

        public Task<iReturnStatus> ModifyProfile(string profileName, DriverProfileId profile, byte[] settings)
        {
            lock (_profiles)
            {
                if (settings == null || !_profiles.TryGetValue(profileName, out KeyValuePair<DriverProfileId, byte[]> stored))
                {
                    return Task.FromResult(iReturnStatus.ErrorStatus(iStatus.CLIENT_ERR_NOT_FOUND));
                }
                _profiles[profileName] = new KeyValuePair<DriverProfileId, byte[]>(stored.Key, settings);
            }
            return Task.FromResult(iReturnStatus.SuccessStatus());
        }

        public Task<iReturnStatus> RemoveProfile(DriverProfileId profile)
        {
            lock (_profiles)
            {
                if (!_profiles.Remove(profile.ProfileName))
                {
                    return Task.FromResult(iReturnStatus.ErrorStatus(iStatus.CLIENT_ERR_NOT_FOUND));
                }
            }
            return Task.FromResult(iReturnStatus.SuccessStatus());
        }

        /// <summary>
        /// Reads the stored settings through this print manager's prepared hidden printer.
        /// </summary>
        public Task<iReturnStatus> RetrieveProfileData(DriverProfileId profile, PrinterDriverInfo driver, string hiddenPrinterUri)
        {
            lock (_profiles)
            {
                if (hiddenPrinterUri != _printManager.HiddenPA_URI || !_printManager.HiddenPrinterReady
                    || !_profiles.TryGetValue(profile.ProfileName, out KeyValuePair<DriverProfileId, byte[]> stored))
                {
                    return Task.FromResult(iReturnStatus.ErrorStatus(iStatus.CLIENT_ERR_NOT_FOUND));
                }
                iReturnStatus status = iReturnStatus.SuccessStatus();
                status.ReturnObject = stored.Value;
                return Task.FromResult(status);
            }
        }
    }

    public class iPrintServer
    {
        private PSMInfo _currentPsm = StandInServer.PSMs.First(p => p.IsLocalRunningPSM);

        public string ServerHostname { get; private set; }
        public iPrintContext Context => iPrintCommunicator.GetCurrent().GetContext();
        public IEnumerable<PSMInfo> PSMList => StandInServer.PSMs;
        public PSMInfo LocalRunningPSM => StandInServer.PSMs.First(p => p.IsLocalRunningPSM);
        public PrintManager PrintManager => _currentPsm.PrintManager;
        public DriverStore DriverStore => StandInServer.Store;

        public ServerInfo ServerInfo => new ServerInfo
        {
            PSMServiceConfig = new ServiceConfig { DSServiceHostName = _currentPsm.PsmHostName },
            IDSServiceConfig = StandInServer.Store.IDSServiceConfig
        };

        public void ChangeCurrentPsm(PSMInfo psm)
        {
            _currentPsm = StandInServer.PSMs.First(p => p.PsmName == psm.PsmName);
        }

        /// <summary>
        /// Logs in to the stand-in server, which answers only on this machine's names. The status
        /// passed in is updated in place; the server is null unless the login succeeds.
        /// </summary>
        public static Task<iPrintServer> AdminLogin(string serverAddress, UserProfile user, iReturnStatus status)
        {
            iStatus result = StandInServer.CheckLogin(serverAddress, user);
            status.SetStatus(result, 0);
            if (result != iStatus.SUCCESS)
            {
                return Task.FromResult<iPrintServer>(null);
            }
            iPrintCommunicator.GetCurrent().GetContext().SetUser(user);
            return Task.FromResult(new iPrintServer { ServerHostname = serverAddress });
        }
    }
}
