/*
 * Implements a dialog for creating a driver profile, either from a driver in the server's driver
 * store or by copying an existing profile for the current OS. The driver, profile and printer
 * lists are fetched from the server every time their property is read, blocking on async calls,
 * and each fetch stores its status in LastStatus. The create command is enabled once a name and
 * the matching source are set. Running it can take the model and gateway load command from a
 * chosen printer, asking the user about a model mismatch. It then creates the profile under a
 * modal progress dialog and closes with an exit code derived from the status.
 */
using iPrint.Common.MVVM;
using iPrint.Common.MVVM.DialogService;
using iPrint.Common.Net;
using iPrint.Common.Print;
using iPrint.Common.Utils;
using iPrintManage.Common;
using iPrintManage.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace iPrintManage.ViewModel
{
    public class CreateProfileViewModel : AppDialogViewModel<Object>
    {

        private DriverProfileWrapper _driverProfileWrapper;
        private iPrintServer _printServer;
        public string OSName { get { return PlatformOS.OS_FullName; } }

        public string DriverStoreName { get { return _printServer.DriverStore.IDSServiceConfig.DSObjectName; } }

        private bool _usingExistingProfile = false;
        public bool UsingExistingProfile { get { return _usingExistingProfile; } set { _usingExistingProfile = value; } }

        /// <summary>
        /// There is no caching, so each read of this property queries the server again and builds a
        /// new collection.
        /// </summary>
        public ObservableCollection<PrinterDriverInfo> PrinterDrivers
        {
            get { return GetPrinterDrivers(); } 
        }

        /// <summary>
        /// Only profiles whose ResourceOS equals the current platform are returned.
        /// </summary>
        public ObservableCollection<DriverProfileId> DriverProfiles
        { 
            get 
            {
                return GetFilteredDriverProfiles();
            } 
        }


        public ObservableCollection<IPPPrinter> Printers
        {
            get
            {
                return GetPrinters();
            }
        }

        private PrinterDriverInfo _selectedDriver;
        public PrinterDriverInfo SelectedDriver { get { return _selectedDriver; } set { _selectedDriver = value; } }

        private DriverProfileId _selectedProfile;
        public DriverProfileId SelectedProfile { get { return _selectedProfile; } set { _selectedProfile = value; } }

        private string _newProfileName;
        public string NewProfileName { get { return _newProfileName; } set { _newProfileName = value; } }

        private bool _requiresPrinterCommunication = false;
        public bool RequiresPrinterCommunication
        {
            get
            {
                return _requiresPrinterCommunication;
            }
            set
            {
                _requiresPrinterCommunication = value;
            }
        }

        private IPPPrinter _selectedPrinter;
        public IPPPrinter SelectedPrinter
        {
            get
            {
                return _selectedPrinter;
            }
            set
            {
                // A null value is ignored, so clearing the selection in the view keeps the last
                // chosen printer.
                if (value != null)
                    _selectedPrinter = value;
            }
        }

        private ICommand _createProfileCommand;
        public ICommand CreateProfileCommand
        {

            get 
            {
                if (_createProfileCommand == null)
                {
                    _createProfileCommand = new RelayCommand<iPrint.Common.MVVM.DialogService.IDialogWindow>(
                        async o =>
                        {
                            await DoCreateProfile(o);
                        },
                        o =>
                        {
                            // The command's enabled state is recomputed from the name, mode and
                            // selection fields each time the command is queried.
                            return CanCreateProfile();
                        });
                }
                return _createProfileCommand;
            }
        }

        public CreateProfileViewModel(DriverProfileWrapper driverProfileWrapper)
            : base()
        {
            _driverProfileWrapper = driverProfileWrapper;
            _printServer = _driverProfileWrapper.PrintServer;
        }

        private ObservableCollection<PrinterDriverInfo> GetPrinterDrivers()
        {
            DriverStore driverStore = _printServer.DriverStore;

            List<PrinterDriverInfo> drivers = new List<PrinterDriverInfo>();
            // RunSync blocks the calling thread until the driver list call finishes. If that call
            // fails, the list may stay empty and the status is kept in LastStatus.
            LastStatus = AsyncHelpers.RunSync<iReturnStatus>(()=>driverStore.GetPrinterDrivers(PlatformOS.OS_Id, drivers));

            return new ObservableCollection<PrinterDriverInfo>(drivers);

        }

        private ObservableCollection<DriverProfileId> GetFilteredDriverProfiles()
        {
            ObservableCollection<DriverProfileId> profiles = new ObservableCollection<DriverProfileId>();

            List<DriverProfileId> allProfiles = new List<DriverProfileId>();
            LastStatus = _driverProfileWrapper.GetDriverProfiles(allProfiles);
            // If fetching the profiles fails, an empty collection is returned and LastStatus holds
            // the failure.
            if (LastStatus.IsSuccess)
            {
                foreach (DriverProfileId profile in allProfiles)
                {
                    if(profile.ResourceOS.Equals(PlatformOS))
                        profiles.Add(profile);
                }
            }
            return profiles;
        }

        private ObservableCollection<IPPPrinter> GetPrinters()
        {
            List<IPPPrinter> printers = new List<IPPPrinter>();
            var communicator = iPrintCommunicator.GetCurrent();
            LastStatus = AsyncHelpers.RunSync<iReturnStatus>(() => communicator.IPPGetPrinterList(_printServer.ServerHostname, printers));

            return new ObservableCollection<IPPPrinter>(printers);
        }

        /// <summary>
        /// For example, with name "Lab" and UsingExistingProfile false, the result is true only if
        /// a driver is selected. With UsingExistingProfile true, a profile must be selected
        /// instead. An empty name always gives false.
        /// </summary>
        private bool CanCreateProfile()
        {
            bool result = false;
            if (!string.IsNullOrEmpty(_newProfileName))
            {
                if (_usingExistingProfile==false)
                {
                    if (_selectedDriver != null)
                        result = true;
                }
                else if (_selectedProfile != null)
                    result = true;
            }
            return result;
        }

        protected virtual async Task DoCreateProfile(IDialogWindow window)
        {
            LastStatus = await CreateProfile();

            // The status object itself becomes the dialog's result, so the caller can read more
            // than the exit code.
            DialogResult.ResultObject = LastStatus;

            // A CANCELLED status comes from the mismatch prompt below and maps to UserCancelled.
            // Every other failure maps to Failed.
            if (LastStatus.IsSuccess)
                DialogResult.ExitCode = ExitCodes.Success;
            else if (LastStatus.Status == iStatus.CANCELLED)
                DialogResult.ExitCode = ExitCodes.UserCancelled;
            else
                DialogResult.ExitCode = ExitCodes.Failed;
            CloseDialogWithResult(window, DialogResult);
        }

        protected virtual async Task<iReturnStatus> CreateProfile()
        {

            string printerModel;
            string gatewayLoadCmd = null;
            // The starting model is the driver's resource name for a new profile, or the recorded
            // model of the profile being copied.
            if (UsingExistingProfile == false)
                printerModel = _selectedDriver.ResourceName;
            else
                printerModel = _selectedProfile.PrinterModel;

            if(RequiresPrinterCommunication && SelectedPrinter != null)
            {
                // The status is refreshed first so that PrinterModel reflects what the printer
                // reports now.
                SelectedPrinter.RefreshBasicStatus();
                string realPrinterModel = SelectedPrinter.PrinterModel;
                // If the printer reports no model, an error dialog is shown and an error status is
                // returned without creating anything.
                if (string.IsNullOrEmpty(realPrinterModel))
                {
                    this.PromptConfirmDialog(Resources.STR_ERROR,
                        Resources.STR_ERROR_NO_PRINTER_MODEL, null, DialogButtonSet.OK, DialogType.Error);
                    LastStatus = iReturnStatus.ErrorStatus();
                    return LastStatus;
                }

                // A mismatch only prompts when copying an existing profile that records a model;
                // choosing Cancel returns a CANCELLED status.
                if (UsingExistingProfile && !string.IsNullOrEmpty(printerModel) && !realPrinterModel.Equals(printerModel)
                    && PromptConfirmDialog(Resources.STR_ALERT,
                        Resources.STR_MESSAGE_PROFILE_PRINTERMODEL_MISMATCH, Resources.STR_CONFIRM_ACTION_MESSAGE,
                        DialogButtonSet.Continue_Cancel, DialogType.Alert) == DialogAction.Cancel)
                {
                    // The existing status object is marked CANCELLED rather than replaced, and
                    // DoCreateProfile then maps it to UserCancelled.
                    LastStatus.SetStatus(iStatus.CANCELLED, 0);
                    return LastStatus;
                }

                // The printer's reported model replaces the driver's or profile's model, including
                // when the user chose to continue past a mismatch.
                printerModel = realPrinterModel;

                gatewayLoadCmd = SelectedPrinter.GatewayLoadCommand;


            }


            // The status returned at the end of this method is whatever the work delegate stores
            // in LastStatus.
            ProgressDlgRunner.DoWorkWithModal(
                (progress) =>
                {
                    // Progress status from the async operation.
                    progress.Report(Resources.STR_STAUS_MSG_IN_PROGRESS);
                    // Exactly one source is passed: the selected driver for a new profile or the
                    // selected profile for a copy, with the other argument null.
                    if (_usingExistingProfile == false)
                    {
                        LastStatus = _driverProfileWrapper.CreateDriverProfile(_newProfileName, _selectedDriver, null, printerModel, gatewayLoadCmd);
                    }
                    else
                    {
                        LastStatus = _driverProfileWrapper.CreateDriverProfile(_newProfileName, null, _selectedProfile, printerModel, gatewayLoadCmd);
                    }
                    
                });

            // An empty property name signals that every property changed, so bound lists read
            // again and query the server again.
            await Task.Run(()=> { OnPropertyChanged(string.Empty); });
            return LastStatus;


        }
    }
}
