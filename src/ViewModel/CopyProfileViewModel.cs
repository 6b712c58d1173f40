/*
 * Implements a dialog for choosing which print managers a driver profile is copied to. On
 * construction it lists the server's print managers that are both not local and running. The view
 * fills SelectedPrintManagers, and each selection change raises a change notice for CanCopyProfile
 * so the copy button can update. Confirming returns a list copy of the selection as the dialog's
 * result.
 */
using iPrint.Common.MVVM;
using iPrint.Common.MVVM.DialogService;
using iPrint.Common.Print;
using iPrintManage.Common;
using iPrintManage.Localization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace iPrintManage.ViewModel
{
    public class CopyProfileViewModel : AppDialogViewModel<List<PSMInfo>>
    {

        private DriverProfileWrapper _driverProfileWrapper;
        private iPrintServer _printServer;

        /// <summary>
        /// The constructor replaces this collection with the filtered list, and no change notice is
        /// raised, so bindings read it only after construction.
        /// </summary>
        private ObservableCollection<PSMInfo> _destinationPrintManagers = new ObservableCollection<PSMInfo>();

        public ObservableCollection<PSMInfo> DestinationPrintManagers
        {
            get { return _destinationPrintManagers; }
        }



        private string _selectedPrintManager;

        public string SelectedPrintManager
        {
            get { return _selectedPrintManager; }
            set { _selectedPrintManager = value; }
        }

        private ObservableCollection<PSMInfo> _selectedPrintManagers = new ObservableCollection<PSMInfo>();

        public ObservableCollection<PSMInfo> SelectedPrintManagers
        {
            get { return _selectedPrintManagers; }
            set { _selectedPrintManagers = value; }
        }

        /// <summary>
        /// Both conditions must hold. For example, two managers ticked with SelectedPrintManager
        /// still null gives false.
        /// </summary>
        public bool CanCopyProfile
        {
            get 
            {
                bool result = false;
                if (_selectedPrintManager != null && _selectedPrintManagers.Count > 0)
                    result = true;
                return result; 
            }
        }

        private ICommand _selectionChangedCommand;

        public ICommand SelectionChangedCommand
        {
            get
            {
                if (_selectionChangedCommand == null)
                {
                    _selectionChangedCommand = new RelayCommand(
                        () =>
                        {
                            // CanCopyProfile has no backing field, so the view only re-reads it
                            // when this notice fires.
                            DoSelectionChanged();
                        }, null);
                }
                return _selectionChangedCommand;
            }
        }

        public CopyProfileViewModel(DriverProfileWrapper driverProfileWrapper)
        {
            _driverProfileWrapper = driverProfileWrapper;
            _printServer = _driverProfileWrapper.PrintServer;
            _destinationPrintManagers = GetDestinationPSMList();
        }

        private void DoSelectionChanged()
        {
            OnPropertyChanged("CanCopyProfile");
        }

        private ObservableCollection<PSMInfo> GetDestinationPSMList()
        {
            List<PSMInfo> dePSMs = new List<PSMInfo>();
            foreach (PSMInfo psm in _printServer.PSMList)
            {
                // For example, a remote manager that is stopped, or the local manager in any
                // status, is left out.
                if (!psm.IsLocalPSM && psm.PsmStatus == PSMStatus.Running)
                {
                    dePSMs.Add(psm);
                }
            }
            return new ObservableCollection<PSMInfo>(dePSMs);
        }

        protected override void DoConfirmDialog(IDialogWindow window)
        {
            // ToList takes a snapshot, so later changes to the bound collection do not alter the
            // returned result.
            DialogResult.ResultObject = SelectedPrintManagers.ToList();
            DialogResult.DialogAction = iPrint.Common.MVVM.DialogService.DialogAction.Confirm;
            DialogResult.ExitCode = iPrint.Common.MVVM.DialogService.ExitCodes.Success;
            base.CloseDialogWithResult(window, DialogResult);

        }
    }
}
