/*
 * Exposes native printing routines from nipplib.dll and iprntzppd.dll through P/Invoke and turns
 * their integer results into bool or string returns. The nipplib wrappers call IPrintInitialize
 * before their native call; the PPD wrappers do not. Output text is read from StringBuilder
 * buffers of MAX_PATH_LEN characters. On failure the ref outputs keep the caller's values and
 * CompressDriverFile returns null.
 */
using iPrint.Common.Logging;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace iPrintManage.Common
{
    internal class iPrintClientAccess
    {
        /// <summary>
        /// The settings, zip and PPD wrappers treat only N_SUCCESS as success; any other native
        /// result, not just N_FAILURE, counts as failure.
        /// </summary>
        public const int N_SUCCESS = 0;
        public const int N_FAILURE = -1;
        /// <summary>
        /// Character capacity of each output StringBuilder; the PPD wrappers also pass it as the
        /// buffer size.
        /// </summary>
        private const int MAX_PATH_LEN = 512;//MAX_PATH;

        private const string DllPathNipplib = "nipplib.dll";

        [DllImport(DllPathNipplib, SetLastError = true, CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int IPrintInitialize();

        [DllImport(DllPathNipplib, SetLastError = true, CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int IPrintShutdown();

        [DllImport(DllPathNipplib, SetLastError = true, CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int IsTerminalServicesEnabled();

        [DllImport(DllPathNipplib, SetLastError = true, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int GetDriverZIPForUpload(IntPtr infFilePath,
                                                        [MarshalAs(UnmanagedType.LPStr)] StringBuilder modelNameBuff,
                                                        [MarshalAs(UnmanagedType.LPStr)] StringBuilder zippedFilePathBuff);

        /// <summary>
        /// Ansi marshaling sends the URI and credentials as single-byte strings; the settings
        /// pointer and its length come back through the ref parameters.
        /// </summary>
        [DllImport(DllPathNipplib, SetLastError = true, CharSet = CharSet.Ansi, EntryPoint = "IppGetDriverSettings")]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int IppGetDriverSettings(String printerUri, String realm, String username, String password, 
                                                       ref IntPtr driverSettingsPtr, ref int driverSettingsLen,
                                                       ref MyError myerror);

        /// <summary>
        /// Takes separate manufacturer, nickname and model-name buffers, each followed by its size,
        /// in that order.
        /// </summary>
        [DllImport("iprntzppd.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int PpdGetDriverName(String ppdFilePath, IntPtr mfrNameBuffPtr, Int32 mfrNameBuffSize,
                                                [MarshalAs(UnmanagedType.LPStr)] StringBuilder nickNameBuff,
                                                Int32 nickNameBuffSize,
                                                [MarshalAs(UnmanagedType.LPStr)] StringBuilder modelNameBuff,
                                                Int32 modelNameBuffSize,
                                                Int64 state);

        [DllImport("iprntzppd.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int PpdCompress(String ppdFilePath, IntPtr ppdName,
                                                 [MarshalAs(UnmanagedType.LPStr)] StringBuilder zipFilePathBuff, Int32 zipFilePathBuffSize, Int64 state);
        /// <summary>
        /// SizeConst gives each string a fixed inline character array of 512, 512 and 256, so the
        /// struct has a fixed size when passed by reference; the wrappers here never read its
        /// fields.
        /// </summary>
        private struct MyError
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
            internal String errorMsg;
            internal Int32 errorGroup;
            internal Int32 errorCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
            internal String debugMsg;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            internal String errorGroupName;
        }
        #region Methods
        /// <summary>
        /// True only when the native call returns exactly 1; zero or any other value yields false.
        /// </summary>
        internal static bool IsTerminalServerEnabled()
        {
            IPrintInitialize();
            int tsEnabled = IsTerminalServicesEnabled();
            return (tsEnabled == 1);
        }
        /// <summary>
        /// Succeeds only when the call returns N_SUCCESS and a non-null pointer. The bytes are
        /// copied into a managed array before FreeHGlobal, since the pointer cannot be read
        /// afterwards. A length of 0 with a non-null pointer yields an empty array and true.
        /// </summary>
        internal static bool GetDriverSettings(String printerUri, String realm, String username, String password, ref byte[] driverSettings)
        {
            bool bSuccess = false;
            IPrintInitialize();
            IntPtr driverSettingsPtr = System.IntPtr.Zero;
            MyError myerror = new MyError();
            int driverSettingsLen = 0;
            if ((IppGetDriverSettings(printerUri, realm, username, password, ref driverSettingsPtr, ref driverSettingsLen, ref myerror) == N_SUCCESS) && (driverSettingsPtr != IntPtr.Zero))
            {
                byte[] settingsData = new byte[driverSettingsLen];
                System.Runtime.InteropServices.Marshal.Copy(driverSettingsPtr, settingsData, 0, driverSettingsLen);
                driverSettings = settingsData;
                bSuccess = true;
                System.Runtime.InteropServices.Marshal.FreeHGlobal(driverSettingsPtr);
            }
            return bSuccess;
        }

        /// <summary>
        /// Passes a null INF path and reads the model name and zip path from the two buffers.
        /// </summary>
        internal static bool GetWinDriverZIPFile(ref String zipFilePath, ref String driverModelName)
        {
            bool bSuccess = false;
            IPrintInitialize();
            int nBuffLen = MAX_PATH_LEN;
            StringBuilder driverSettingsModelNameBuff = new StringBuilder(nBuffLen);
            StringBuilder driverSettingsZipPathBuff = new StringBuilder(nBuffLen);
            if ((GetDriverZIPForUpload(System.IntPtr.Zero, driverSettingsModelNameBuff, driverSettingsZipPathBuff) == N_SUCCESS))
            {
                zipFilePath = driverSettingsZipPathBuff.ToString();
                driverModelName = driverSettingsModelNameBuff.ToString();
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// Passes a null manufacturer buffer of size 0 and a state of 0. The native order puts the
        /// nickname buffer before the model buffer, and the locals follow that order.
        /// </summary>
        internal static bool GetPpdDriverDetails(String ppdFilePath, ref String driverModelName, ref String driverNickName)
        {
            bool bSuccess = false;
            int nBuffLen = MAX_PATH_LEN;
            StringBuilder driverSettingsModelNameBuff = new StringBuilder(nBuffLen);
            StringBuilder driverSettingsNicknameBuff = new StringBuilder(nBuffLen);
            if (PpdGetDriverName(ppdFilePath, System.IntPtr.Zero, 0, driverSettingsNicknameBuff, nBuffLen, driverSettingsModelNameBuff, nBuffLen, 0) == N_SUCCESS)
            {
                driverNickName = driverSettingsNicknameBuff.ToString();
                driverModelName = driverSettingsModelNameBuff.ToString();
                bSuccess = true;
            }

            return bSuccess;
        }

        /// <summary>
        /// Returns the zip path the native call wrote, or null on failure; the name argument is
        /// passed as a null pointer.
        /// </summary>
        internal static String CompressDriverFile(String filePath)
        {
            String zipFilePath = null;
            int nBuffLen = MAX_PATH_LEN;
            StringBuilder driverSettingsZipPathBuff = new StringBuilder(nBuffLen);
            if (PpdCompress(filePath, System.IntPtr.Zero, driverSettingsZipPathBuff, nBuffLen, 0) == N_SUCCESS)
            {
                zipFilePath = driverSettingsZipPathBuff.ToString();
            }
            return zipFilePath;

        }
        #endregion

    }
}
