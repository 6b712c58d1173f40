/*
 * Wraps the current print server's driver-profile service in synchronous calls. Each operation
 * runs a service call through AsyncHelpers.RunSync, stores the returned status in LastStatus, logs
 * most failures and returns that status. Creating or modifying a profile first pushes the driver
 * and gateway command onto the hidden printer through UpdateHiddenPAAttributes. It then reads the
 * resulting settings blob from that printer's URI with iPrintClientAccess.GetDriverSettings, and
 * only then sends the blob to the profile service. Copying also sets up the hidden printer first,
 * then fetches the blob from the service and publishes it to another PSM's IPP URI.
 */
using iPrint.Common;
using iPrint.Common.Logging;
using iPrint.Common.Net;
using iPrint.Common.Print;
using iPrint.Common.Utils;
using System;
using System.Collections.Generic;

namespace iPrintManage.Common
{
    public class DriverProfileWrapper
    {
        /// <summary>
        /// Every operation in this class overwrites this, so it holds only the status of the most
        /// recent call; each method also returns the same value.
        /// </summary>
        public iPrint.Common.Net.iReturnStatus LastStatus { get; set; }
        /// <summary>
        /// Each of these properties walks the chain again from ApplicationController.Current on
        /// every read, so nothing is cached. A null link anywhere in the chain throws when the
        /// property is read.
        /// </summary>
        public ApplicationController Controller { get { return ApplicationController.Current; } }
        public iPrintServer PrintServer { get { return Controller.PrintServer; } }
        public PrintManager PrintManager { get { return PrintServer.PrintManager; } }
        public DriverProfileService DriverProfileService { get { return PrintManager.DriverProfileService; } }
        private string HiddenPA_URI { get { return PrintManager.HiddenPA_URI; } }
        /// <summary>
        /// Calls GetUserProfile on every read; CreateModifyDriverProfile reads it twice, once for
        /// the user name and once for the password.
        /// </summary>
        private UserProfile UserProfile { get { return PrintServer.Context.GetUserProfile(); } }

        public DriverProfileWrapper()
        {}

        /// <summary>
        /// The caller's list is passed straight to ListProfiles; this method neither reads it nor
        /// logs a failure.
        /// </summary>
        internal iReturnStatus GetDriverProfiles(List<DriverProfileId> listDriverProfiles)
        {
            LastStatus = AsyncHelpers.RunSync(() => DriverProfileService.ListProfiles(listDriverProfiles));
            return LastStatus;
        }

        /// <summary>
        /// When driver is null it is rebuilt from existingProfile, which must then be non-null.
        /// printerModel matters only here, because the create branch of CreateModifyDriverProfile
        /// builds a fresh DriverProfileId from it.
        /// </summary>
        internal iReturnStatus CreateDriverProfile(string profile_name, PrinterDriverInfo driver, DriverProfileId existingProfile,
                                                                                    string printerModel, string gatewayCommand)
        {
            if (driver == null)
            {
                driver = RetrievePrinterDriver(existingProfile);
            }
            LastStatus = CreateModifyDriverProfile(profile_name, driver, existingProfile, printerModel, gatewayCommand, false);
            if (!LastStatus.IsSuccess)
            {
                Logger.Error("CreateDriverProfile() : Failed to create driver profile: {0} ; error {1}", profile_name, LastStatus.Status);
            }
            return LastStatus;
        }

        /// <summary>
        /// Keeps the profile's own name and passes a null printer model, since the modify branch
        /// reuses driverProfile instead of building a new identity; only the gateway command and
        /// the re-read settings change.
        /// </summary>
        internal iReturnStatus ModifyDriverProfile(DriverProfileId driverProfile, string gatewayCommand)
        {
            PrinterDriverInfo driver = RetrievePrinterDriver(driverProfile);
            LastStatus = CreateModifyDriverProfile(driverProfile.ProfileName, driver, driverProfile, /*printerModel*/null,
                                                             gatewayCommand, /*modifying profile*/true);
            if (!LastStatus.IsSuccess)
            {
                Logger.Error("ModifyDriverProfile() : Failed to modify driver profile: {0} ; error {1}", driverProfile.ProfileName, LastStatus.Status);
            }
            return LastStatus;
        }

        /// <summary>
        /// Builds a PrinterDriverInfo locally from the profile's fields with no service call; the
        /// profile's PrinterModel becomes the driver's ResourceName.
        /// </summary>
        private PrinterDriverInfo RetrievePrinterDriver(DriverProfileId driverProfile)
        {
            PrinterDriverInfo driver = new PrinterDriverInfo();
            driver.DriverName = driverProfile.DriverName;
            driver.OSType = driverProfile.ResourceOS;
            driver.ResourceURI = driverProfile.ResourceURI;
            driver.ResourceName = driverProfile.PrinterModel;

            return driver;
        }

        /// <summary>
        /// Three steps, each run only if the previous one succeeded: set up the hidden printer on
        /// this PSM with no gateway command, fetch the profile's settings blob from the service,
        /// then create the profile under the same name at destinationPSM's IPP URI. A failure in
        /// the first step is returned without logging.
        /// </summary>
        internal iReturnStatus CopyDriverProfile(DriverProfileId driverProfile, PSMInfo destinationPSM)
        {
            PrinterDriverInfo driver = RetrievePrinterDriver(driverProfile);
            //must create the hidden-printer in this PSM before getting profile-data
            LastStatus = AsyncHelpers.RunSync(() => PrintManager.UpdateHiddenPAAttributes(driver, driverProfile, null));

            if (LastStatus.IsSuccess)
            {
                String uriIPPsubType = PrintManager.HiddenPA_URI;
                LastStatus = AsyncHelpers.RunSync(() => DriverProfileService.RetrieveProfileData(driverProfile, driver, uriIPPsubType));
                if (LastStatus.Result == iResult.RESULT_SUCCESS && LastStatus.ReturnObject != null)
                {
                    byte[] settings_data = LastStatus.ReturnObject as byte[];
                    //now publish to the destination PSM the hidden-printer & driver-profile
                    String uriDestPSM = destinationPSM.PsmIppURI;
                    LastStatus = AsyncHelpers.RunSync(() => DriverProfileService.CreateProfile(uriDestPSM, driverProfile.ProfileName, driverProfile, settings_data));
                    if (!LastStatus.IsSuccess)
                    {
                        Logger.Error("CopyDriverProfile() : Failed to copy profile for driver profile: {0} ; error {1}", driverProfile.ProfileName, LastStatus.Status);
                    }
                }
                else
                {
                    Logger.Error("CopyDriverProfile() : Failed to retrieve profile data for driver profile: {0} ; error {1}", driverProfile.ProfileName, LastStatus.Status);
                }
            }
            return LastStatus;
        }

        internal iReturnStatus RemoveDriverProfile(DriverProfileId driverProfile)
        {
            LastStatus = AsyncHelpers.RunSync(() => DriverProfileService.RemoveProfile(driverProfile));
            if (!LastStatus.IsSuccess)
            {
                Logger.Error("RemoveDriverProfile() : Failed to delete driver profile: {0} ; error {1}", driverProfile.ProfileName, LastStatus.Status);
            }
            return LastStatus;
        }

        /// <summary>
        /// Shared by create and modify, and the order matters: the hidden printer at HiddenPA_URI
        /// must carry the driver and gateway command before GetDriverSettings reads from it, so the
        /// saved blob reflects them. A failed hidden-printer update is returned unchanged; a failed
        /// settings read becomes a generic error status.
        /// </summary>
        internal iReturnStatus CreateModifyDriverProfile(string profile_name, PrinterDriverInfo driver, DriverProfileId existingProfile,
                                                                    string printerModel, string gatewayCommand, bool bModify)
        {
            LastStatus = AsyncHelpers.RunSync(() => PrintManager.UpdateHiddenPAAttributes(driver, existingProfile, gatewayCommand));
            if (LastStatus.IsSuccess)
            {
                string realm = "";
                string userName = UserProfile.UserName;
                string password = UserProfile.Password;
                byte[] settings_data = null;
                // Credentials come from the current user profile; on a false return settings_data
                // keeps its null value and no profile call is made.
                if (iPrintClientAccess.GetDriverSettings(HiddenPA_URI, realm, userName, password, ref settings_data))
                {
                    if (bModify)
                    {
                        LastStatus = AsyncHelpers.RunSync(() => DriverProfileService.ModifyProfile(profile_name, existingProfile, settings_data));
                    }
                    else
                    {
                        DriverProfileId profile_info = new DriverProfileId(
                            profile_name, //profile name
                            driver.OSType,
                            driver.DriverName,
                            driver.ResourceURI,
                            printerModel
                           );
                        LastStatus = AsyncHelpers.RunSync(() => DriverProfileService.CreateProfile(profile_name, profile_info, settings_data));
                    }
                }
                else
                {
                    LastStatus = iReturnStatus.ErrorStatus();
                    Logger.Error("CreateDriverProfile() : GetDriverSettings() FAILED: Profile: {0}", profile_name);
                }
            }
            return LastStatus;
        }
    }
}
