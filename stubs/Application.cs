// Stand-in for the client library's platform types: the client OS types and the running platform.
using iPrint.Common.Application;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace iPrint.Common.Application
{
    public enum OSTypeId
    {
        OS_Windows_x86,
        OS_Windows_x64,
        Mac,
        LINUX
    }

    /// <summary>
    /// One shared instance per OS type, so instances compare by reference.
    /// </summary>
    public class PlatformOSType
    {
        private static readonly Dictionary<OSTypeId, PlatformOSType> _types = new Dictionary<OSTypeId, PlatformOSType>
        {
            { OSTypeId.OS_Windows_x86, new PlatformOSType(OSTypeId.OS_Windows_x86, "Windows 32-bit") },
            { OSTypeId.OS_Windows_x64, new PlatformOSType(OSTypeId.OS_Windows_x64, "Windows 64-bit") },
            { OSTypeId.Mac, new PlatformOSType(OSTypeId.Mac, "Mac OS") },
            { OSTypeId.LINUX, new PlatformOSType(OSTypeId.LINUX, "Linux") }
        };

        public OSTypeId OS_Id { get; }
        public string OS_FullName { get; }

        private PlatformOSType(OSTypeId id, string fullName)
        {
            OS_Id = id;
            OS_FullName = fullName;
        }

        public static PlatformOSType Get(OSTypeId id)
        {
            return _types[id];
        }
    }
}

namespace iPrint.Common.Globals
{
    public static class Platform
    {
        /// <summary>
        /// The OS this process runs on.
        /// </summary>
        public static PlatformOSType OSType
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return PlatformOSType.Get(Environment.Is64BitOperatingSystem ? OSTypeId.OS_Windows_x64 : OSTypeId.OS_Windows_x86);
                }
                return PlatformOSType.Get(RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? OSTypeId.Mac : OSTypeId.LINUX);
            }
        }
    }
}
