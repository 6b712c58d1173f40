/*
 * Backs a dialog that lets the user pick a printer for a driver profile. The constructor loads the
 * print server's printer list through an IPP request, blocking until it returns. It also keeps the
 * profile's name and printer model for display, and confirming puts the chosen printer into the
 * dialog result and closes the window.
 */
using iPrint.Common.Application;
using iPrint.Common.Logging;
using iPrint.Common.MVVM;
using iPrint.Common.MVVM.DialogService;
using iPrint.Common.Net;
using iPrint.Common.Print;
using iPrint.Common.Utils;
using iPrintManage.Common;
using iPrintManage.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace iPrintManage.ViewModel
{
    public class ModifyProfileBiDiViewModel : AppDialogViewModel<IPPPrinter>
    {
        #region Private Members

        DriverProfileWrapper _driverProfileWrapper;
        /// <summary>
        /// Taken from the wrapper; its host name is used when listing printers.
        /// </summary>
        iPrintServer _printServer;

        private ObservableCollection<IPPPrinter> _printers = new ObservableCollection<IPPPrinter>();

        private string _profileName;
        private string _profilePrinterModel;
        private IPPPrinter _selectedPrinter;
        #endregion // Private Members

        #region Properties and Commands

        public ObservableCollection<IPPPrinter> Printers
        {
            get
            {
                return _printers;
            }
        }
        /// <summary>
        /// Null assignments are ignored, so a selection stays until another printer replaces it.
        /// Before any selection it is null, and DoConfirmDialog then returns null as the result.
        /// </summary>
        public  IPPPrinter SelectedPrinter
        {
            get
            {
                return _selectedPrinter;
            }
            set
            {
                if (value != null)
                {
                    _selectedPrinter = value;
                }
            }
        }

        public string ProfileName
        {
            get
            {
                return _profileName;
            }
        }
        public string ProfilePrinterModel
        {
            get
            {
                return _profilePrinterModel;
            }
        }
        #endregion // Properties and Commands

        #region  Constructor
        public ModifyProfileBiDiViewModel(DriverProfileWrapper driverProfileWrapper, UIDriverProfileItem selectedDriverProfile)
        {
            _driverProfileWrapper = driverProfileWrapper;
            _printServer = _driverProfileWrapper.PrintServer;
            _printers = GetPrinters();

            _profileName = selectedDriverProfile.ProfileName;
            _profilePrinterModel = selectedDriverProfile.PrinterModel;
        }
        #endregion // Constructor

        #region Implementation
        #region Private Implementations

        /// <summary>
        /// Runs the IPP call synchronously and stores its status in LastStatus. The returned
        /// collection holds whatever the call added to printers.
        /// </summary>
        private ObservableCollection<IPPPrinter> GetPrinters()
        {
            List<IPPPrinter> printers = new List<IPPPrinter>();
            iPrintCommunicator communicator = iPrintCommunicator.GetCurrent();
            LastStatus = AsyncHelpers.RunSync<iReturnStatus>(() => communicator.IPPGetPrinterList(_printServer.ServerHostname, printers));

            return new ObservableCollection<IPPPrinter>(printers); 
        }

        #endregion //Private Implementations
        #region Override Implementations
        /// <summary>
        /// Reports Continue with Success whenever it runs, carrying SelectedPrinter as the result
        /// object.
        /// </summary>
        protected override void DoConfirmDialog(IDialogWindow window)
        {
            DialogResult.ResultObject = SelectedPrinter;
            DialogResult.DialogAction = DialogAction.Continue;
            DialogResult.ExitCode = ExitCodes.Success;

            CloseDialogWithResult(window, DialogResult);
        }
        #endregion //Override Implementations
        #endregion // Implementation
    }
}
