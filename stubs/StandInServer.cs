// Stand-in for the print server itself: the admin account and the starting state (print
// managers, printers, store drivers) are seeded here, and nothing goes over the network.
using iPrint.Common.Application;
using iPrint.Common.Net;
using iPrint.Common.Print;
using System;
using System.Collections.Generic;
using System.Net;

namespace iPrint.Common.Authorize
{
    internal static class StandInServer
    {
        public const string AdminUserName = "admin";
        public const string AdminPassword = "Passw0rd";
        public const string DriverResourceType = "printer-driver";
        public const string PackageResourceType = "driver-package";

        internal class Device
        {
            public string Name;
            public string Model;
            public string GatewayCommand;
        }

        public static readonly List<PSMInfo> PSMs = new List<PSMInfo>
        {
            NewPSM("PSM-Main", Dns.GetHostName(), PSMStatus.ACTIVE, true),
            NewPSM("PSM-Branch", "psm-branch.example.test", PSMStatus.Running, false),
            NewPSM("PSM-Archive", "psm-archive.example.test", PSMStatus.Stopped, false)
        };

        public static readonly List<Device> Devices = new List<Device>
        {
            new Device { Name = "Lobby-Laser", Model = "Contoso LaserJet 400", GatewayCommand = "contoso-gw --model LJ400" },
            new Device { Name = "Office-Inkjet", Model = "Fabrikam InkJet 20", GatewayCommand = "fabrikam-gw --bidi" },
            new Device { Name = "Legacy-Dot" }
        };

        public static readonly DriverStore Store = NewStore();

        private static PSMInfo NewPSM(string name, string hostName, PSMStatus status, bool isLocal)
        {
            return new PSMInfo
            {
                PsmName = name,
                PsmHostName = hostName,
                PsmIppURI = "ipp://" + hostName + "/psm/" + name,
                PsmStatus = status,
                IsLocalRunningPSM = isLocal,
                PrintManager = new PrintManager { HiddenPA_URI = "ipp://" + hostName + "/ipp/hidden-" + name }
            };
        }

        private static DriverStore NewStore()
        {
            DriverStore store = new DriverStore { IDSServiceConfig = new ServiceConfig { DSObjectName = "DriverStore-Main" } };
            store.DriversOf(OSTypeId.OS_Windows_x64).Add(NewDriver(OSTypeId.OS_Windows_x64, "Contoso PCL6 x64", "Contoso LaserJet 400", DriverResourceType));
            store.DriversOf(OSTypeId.OS_Windows_x86).Add(NewDriver(OSTypeId.OS_Windows_x86, "Contoso PCL6 x86", "Contoso LaserJet 400", DriverResourceType));
            store.DriversOf(OSTypeId.LINUX).Add(NewDriver(OSTypeId.LINUX, "Contoso LaserJet 400 PS", "Contoso LaserJet 400", DriverResourceType));
            PrinterDriverInfo macDriver = NewDriver(OSTypeId.Mac, "Contoso LaserJet 400 PS", "Contoso LaserJet 400", DriverResourceType);
            macDriver.PDEName = "ContosoPrintUtility";
            store.DriversOf(OSTypeId.Mac).Add(macDriver);
            store.DriversOf(OSTypeId.Mac).Add(NewDriver(OSTypeId.Mac, "ContosoPrintUtility", "ContosoPrintUtility", PackageResourceType));
            return store;
        }

        public static PrinterDriverInfo NewDriver(OSTypeId os, string driverName, string resourceName, string resourceType)
        {
            return new PrinterDriverInfo
            {
                DriverName = driverName,
                OSType = PlatformOSType.Get(os),
                ResourceName = resourceName,
                ResourceType = resourceType,
                ResourceURI = "ipp://" + Dns.GetHostName() + "/drivers/" + os + "/" + Uri.EscapeDataString(driverName)
            };
        }

        /// <summary>
        /// A name of this machine; an IP address elsewhere is unreachable, any other name unresolved.
        /// </summary>
        public static bool IsThisMachine(string address)
        {
            if (IPAddress.TryParse(address, out IPAddress ip))
            {
                return IPAddress.IsLoopback(ip);
            }
            return string.Equals(address, "localhost", StringComparison.OrdinalIgnoreCase)
                || string.Equals(address, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase);
        }

        public static iStatus CheckLogin(string address, UserProfile user)
        {
            if (!IsThisMachine(address ?? ""))
            {
                return IPAddress.TryParse(address, out _) ? iStatus.UNREACHABLE : iStatus.UNRESOLVED;
            }
            if (user.UserName != AdminUserName || user.Password != AdminPassword)
            {
                return iStatus.UNAUTHORIZED;
            }
            return iStatus.SUCCESS;
        }
    }
}
