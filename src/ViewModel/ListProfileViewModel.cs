/*
 * Lists driver profiles for display, search and multi-selection, and runs create, copy, modify and
 * delete on them through one DriverProfileWrapper. _driverProfiles is rebuilt on each refresh, and
 * the PrinterDriverProfiles getter re-points the CollectionViewSource at it. Each action opens a
 * dialog or confirmation, runs the wrapper call inside ProgressDlgRunner's modal progress, shows a
 * success or failure popup, and starts a background reload after any success. The terminal-server
 * check made once in the constructor gates create, modify and delete. Copy is not gated by it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using iPrintManage.Localization;

using iPrintManage.Common;
using iPrintManage.Model;
using iPrintManage.View;
using iPrint.Common;
using iPrint.Common.Print;
using iPrint.Common.Net;
using iPrint.Common.MVVM;

namespace iPrintManage.ViewModel
{
    public class ListProfileViewModel : UCBaseViewModel
    {
        /// <summary>
        /// Replaced wholesale by RefreshDriverProfiles rather than edited, so bindings only see new
        /// data once PrinterDriverProfiles is read again.
        /// </summary>
        protected ObservableCollection<UIDriverProfileItem> _driverProfiles = new ObservableCollection<UIDriverProfileItem>();
        private CollectionViewSource _printerDriverProfiles = new CollectionViewSource();
        private DriverProfileWrapper _driverProfileWrapper;
        private bool _isEnabledProfileMgmt;
        private string? _searchFilter;

        /// <summary>
        /// Counted by the Can* properties. Nothing in this class adds to it, so its contents come
        /// from the bound view or the setter.
        /// </summary>
        private ObservableCollection<UIDriverProfileItem> _selectedProfiles = new ObservableCollection<UIDriverProfileItem>();
        private UIDriverProfileItem _selectedDriverProfile;

        private ICommand _selectionChangedCommand;
        private ICommand _createProfileCommand;
        private ICommand _copyProfileCommand;
        private ICommand _modifyProfileCommand;
        private ICommand _deleteProfileCommand;
        private ICommand _selectCommand;
        private ICommand _selectAllCommand;

        public ListProfileViewModel() : base()
        {
            _driverProfileWrapper = new DriverProfileWrapper();
            //When using a Thin Client for terminal service access in a multiple-user environment the setting, changing, or deleting driver profiles is disabled.
            _isEnabledProfileMgmt = !iPrintClientAccess.IsTerminalServerEnabled();
        }

        public bool IsEnabledProfileMgmt
        {
            get { return _isEnabledProfileMgmt; }
        }

        public CollectionViewSource PrinterDriverProfiles
        {
            get
            {
                // Source is reassigned on every read, which is how a collection swapped in by
                // RefreshDriverProfiles reaches the view.
                _printerDriverProfiles.Source = _driverProfiles;
                return _printerDriverProfiles;
            }
        }

        public string? SearchFilter
        {
            get
            {
                return _searchFilter;
            }
            set
            {
                _searchFilter = value;

                //only add filter when SearchFilter contains any character
                if (!string.IsNullOrEmpty(_searchFilter))
                {
                    // Once attached, the handler is never detached. After the text is cleared to
                    // empty, it still runs, and an empty string matches any item with a non-null
                    // field, because Contains("") is true.
                    AddFilter();
                }
                PrinterDriverProfiles.View.Refresh();
            }
        }

        private void AddFilter()
        {
            // always remove event handler, then add event handler for sure
            PrinterDriverProfiles.Filter -= Filter;
            // Removing first keeps a single subscription, so repeated searches do not make Filter
            // run several times per item. Removing a handler that was never added does nothing.
            PrinterDriverProfiles.Filter += Filter;
        }

        private void Filter(object sender, FilterEventArgs e)
        {
            UIDriverProfileItem? profileItem = e.Item as UIDriverProfileItem;
            // Items that are not profile items are hidden.
            if (profileItem == null)
            {
                e.Accepted = false;
                return;
            }

            // This is a case-insensitive substring match on five fields; the first hit accepts the
            // item. For example, a search for "hp" accepts a profile whose DriverName is "HP
            // Universal", even if no other field matches.
            if ((profileItem.ProfileName != null && profileItem.ProfileName.ToLower().Contains(SearchFilter.ToLower()))
                || (profileItem.DriverName != null && profileItem.DriverName.ToLower().Contains(SearchFilter.ToLower()))
                || (profileItem.ResourceOS.OS_FullName != null && profileItem.ResourceOS.OS_FullName.ToLower().Contains(SearchFilter.ToLower()))
                || (profileItem.PrinterModel != null && profileItem.PrinterModel.ToLower().Contains(SearchFilter.ToLower()))
                || (profileItem.CreationTime != null && profileItem.CreationTime.ToLower().Contains(SearchFilter.ToLower())))
            {
                e.Accepted = true;
                return;
            }
            e.Accepted = false;
        }

        public UIDriverProfileItem SelectedDriverProfile
        {
            get { return _selectedDriverProfile; }
            set
            {
                // Only the new item is flagged. The previously selected item keeps IsSelected
                // until something else clears it.
                _selectedDriverProfile = value;
                if (_selectedDriverProfile != null)
                {
                    _selectedDriverProfile.IsSelected = true;
                }
            }
        }

        public ObservableCollection<UIDriverProfileItem> SelectedProfiles
        {
            get { return _selectedProfiles; }
            set { _selectedProfiles = value; }
        }

        public bool CanCreateProfile
        {
            get
            {
                return _isEnabledProfileMgmt;
            }
        }

        // enable copy button when a profile is selected
        public bool CanCopyProfile
        {
            get
            {
                 bool enableCopy = false; 
                 // Both a current profile and at least one entry in SelectedProfiles are required.
                 // Unlike modify and delete, this ignores the terminal-server flag.
                 if(_selectedDriverProfile != null && _selectedProfiles.Count>0)
                 {
                    enableCopy = true;
                 }
                return enableCopy;
            }
        }

        // Only the client's profiles(LOCAL profiles) can be modified.
        // so enable this button when the profile created on client machine and there is one profile is selected.
        public bool CanModifyProfile
        {
            get
            {
                bool enableModify = false;
                // This requires exactly one selected profile. With two selected it is false, even
                // if both are local.
                if (_isEnabledProfileMgmt && _selectedDriverProfile != null && _selectedProfiles.Count == 1)
                {
                    // Modification is allowed only when the profile's OS matches the platform this
                    // client runs on.
                    enableModify = _selectedDriverProfile.ResourceOS.Equals(iPrint.Common.Globals.Platform.OSType);
                }
                return enableModify;
            }
        }

        public bool CanDeleteProfile
        {
            get
            {
                bool enableDelete = false;
                // Like create and modify, delete is disabled in a terminal-server environment.
                if(_isEnabledProfileMgmt && _selectedProfiles.Count>0)
                {
                    enableDelete = true;
                }
                return enableDelete;
            }
        }

        public ICommand SelectionChangedCommand
        {
            get
            {
                if (_selectionChangedCommand == null)
                {
                    _selectionChangedCommand = new RelayCommand(() => DoSelectionChanged());
                }
                return _selectionChangedCommand;
            }
        }

        public ICommand CreateProfileCommand
        {
            get
            {
                if (_createProfileCommand == null)
                {
                    // CanExecute always returns true, so enabling and disabling rely on the bound
                    // Can* properties, which DoSelectionChanged re-announces.
                    _createProfileCommand = new RelayCommand<Object>(
                        (o) => DoCreateProfile(),
                        (o) => { return true; });
                }
                return _createProfileCommand;
            }
        }

        public ICommand CopyProfileCommand
        {
            get
            {
                if (_copyProfileCommand == null)
                {
                    _copyProfileCommand = new RelayCommand<Object>(
                        (o) => DoCopyProfile(o),
                        (o) => { return true; });
                }

                return _copyProfileCommand;
            }
        }

        public ICommand ModifyProfileCommand
        {
            get
            {
                if (_modifyProfileCommand == null)
                {
                    _modifyProfileCommand = new RelayCommand<Object>(
                        (o) => DoModifyProfile(o),
                        (o) => { return true; });
                }
                return _modifyProfileCommand;
            }
        }

        public ICommand DeleteProfileCommand
        {
            get
            {
                if (_deleteProfileCommand == null)
                {
                    _deleteProfileCommand = new RelayCommand<Object>(
                        (o) => DoDeleteProfile(o),
                        (o) => { return true; });
                }
                return _deleteProfileCommand;
            }
        }

        // check the binding without Namespace , IsSelected, IsAllSelected
        public bool IsAllSelected
        {
            get
            {
                bool allSelected = false;
                // Only items passing the current filter are checked. With no visible items the
                // loop never sets true, so the result is false. For three visible items where the
                // second is unselected, the loop breaks there and returns false.
                foreach (UIDriverProfileItem item in PrinterDriverProfiles.View)
                {
                    allSelected = true;
                    if (!item.IsSelected)
                    {
                        allSelected = false;
                        break;
                    }
                }
                return allSelected;
            }
        }
        //need for column header selectall checkbox
        public ICommand SelectCommand
        {
            get
            {
                if (_selectCommand == null)
                {
                    // Re-announcing IsAllSelected makes the header checkbox recompute after a
                    // single row's checkbox changes.
                    _selectCommand = new RelayCommand(() => { OnPropertyChanged("IsAllSelected"); });
                }
                return _selectCommand;
            }
        }

        public ICommand SelectAllCommand
        {
            get
            {
                if (_selectAllCommand == null)
                {
                    // The command parameter is cast straight to bool, so it must be the header
                    // checkbox's checked state.
                    _selectAllCommand = new RelayCommand<Object>(value => SelectAll((bool)value));
                }
                return _selectAllCommand;
            }
        }
        private void SelectAll(bool value)
        {
            // Only items visible through the filter are changed; hidden profiles keep their
            // selection.
            foreach (UIDriverProfileItem item in PrinterDriverProfiles.View)
            {
                item.IsSelected = value;
            }
            PrinterDriverProfiles.View.Refresh();
            OnPropertyChanged("PrinterDriverProfiles"); // This will update View.Refresh() to column header in case filter is applied.
        }


        private void DoSelectionChanged()
        {
            // Selection changes affect the copy, modify and delete conditions, so their bindings
            // are told to re-read them.
            OnPropertyChanged("CanCopyProfile");
            OnPropertyChanged("CanModifyProfile");
            OnPropertyChanged("CanDeleteProfile");

            PrinterDriverProfiles.View.Refresh();
            OnPropertyChanged("PrinterDriverProfiles");
        }

        private void DoCreateProfile()
        {
            CreateProfileViewModel createProfileViewModel = new CreateProfileViewModel(_driverProfileWrapper);
            // The dialog's exit code decides the outcome. Any code other than Success or Failed,
            // such as a cancel, shows no popup.
            var results = DialogService.OpenDialog<iPrint.Common.MVVM.DialogService.DialogResult<Object>>(createProfileViewModel); 

            if (results.ExitCode == iPrint.Common.MVVM.DialogService.ExitCodes.Success)
            {
                RefreshData();
                ShowStatusPopup(true, Resources.STR_STATUS_MSG_PROFILE_CREATE_SUCCESS);
            }
            else if (results.ExitCode == iPrint.Common.MVVM.DialogService.ExitCodes.Failed)
            {
                string msg = Resources.STR_STATUS_MSG_PROFILE_CREATE_FAILED;
                // On failure the dialog's result object is expected to be an iReturnStatus
                // describing the server reply.
                iReturnStatus retStatus = (iReturnStatus)results.ResultObject;
                // Only this conflict status combined with that IPP code switches to the 'already
                // exists' message; any other failure keeps the generic text.
                if (retStatus.Status == iStatus.CLIENT_ERR_CONFLICT && (uint)retStatus.IppStatusCode == 0x0440) // PPRINT_STATUS_PROFILENAME_IN_USE)
                {
                    msg = Resources.STR_ERROR_PROFILE_ALREADY_EXISTS;
                }
                ShowStatusPopup(false, msg);
            }
        }

        private bool DoCopyProfile(object? objSelected)
        {
            bool bReturn = false;

            List<PSMInfo>? psmList = new List<PSMInfo>();

            CopyProfileViewModel copyProfileViewModel = new CopyProfileViewModel(_driverProfileWrapper);
            // The dialog returns the list of PSM targets to copy to. A cancel or a null list ends
            // here with false and no popup.
            var dialogResult = DialogService.OpenDialog<iPrint.Common.MVVM.DialogService.DialogResult<List<PSMInfo>>>(copyProfileViewModel);

            if (dialogResult.ExitCode == iPrint.Common.MVVM.DialogService.ExitCodes.Success && dialogResult.ResultObject != null)
            {
                psmList = dialogResult.ResultObject;
            }
            else
                return false;

            ProgressDlgRunner.DoWorkWithModal((progress) =>
            {
                progress.Report(Resources.STR_STAUS_MSG_IN_PROGRESS);
                // bReturn is captured by the lambda, so the popup below reports what CopyProfile
                // set during the modal run.
                bReturn = CopyProfile(objSelected, psmList);
            });

            if (bReturn)
            {
                ShowStatusPopup(true, Resources.STR_STATUS_MSG_PROFILE_COPY_SUCCESS);
            }
            else
            {
                ShowStatusPopup(false, Resources.STR_STATUS_MSG_PROFILE_COPY_FAILED);
            }

            return bReturn;
        }

        private bool DoModifyProfile(object? objSelected)
        {
            bool bReturn = false;

            iPrintManage.Model.UIDriverProfileItem? profile;
            string? gatewayCommand = null;
            bool cancelled = false;

            System.Collections.IList? items = objSelected as System.Collections.IList;
            // Modification handles exactly one profile; any other selection count returns false
            // with no popup.
            if (items != null && items.Count == 1)
            {
                profile = items[0] as UIDriverProfileItem;
                if (profile != null)
                {
                    // Only profiles with a PrinterModel get the BiDi printer dialog. Others go
                    // straight to modification with a null gateway command.
                    if (profile.PrinterModel != null)
                    {
                        ModifyProfileBiDiViewModel modifyProfileBiDiViewModel = new ModifyProfileBiDiViewModel(_driverProfileWrapper, profile);
                        var results = DialogService.OpenDialog<iPrint.Common.MVVM.DialogService.DialogResult<IPPPrinter>>(modifyProfileBiDiViewModel);

                        if (results.ExitCode == iPrint.Common.MVVM.DialogService.ExitCodes.Success && results.ResultObject != null)
                        {
                            IPPPrinter? updatedBiDiPrinter = results.ResultObject;
                            // The status is refreshed before reading GatewayLoadCommand so the
                            // command comes from the printer's current state.
                            updatedBiDiPrinter.RefreshBasicStatus();
                            // The refreshed printer's gateway command is passed to ModifyDriverProfile.
                            gatewayCommand = updatedBiDiPrinter.GatewayLoadCommand;
                        }
                        else if (results.ExitCode == iPrint.Common.MVVM.DialogService.ExitCodes.UserCancelled)
                        { // user could have selected non-managed printer and chosen No in Q&A, in this case do not continue profile modification.
                            cancelled = true;
                        }
                    }

                    // A Failed exit from the BiDi dialog does not set cancelled, so modification
                    // still runs with a null gateway command.
                    if (!cancelled)
                    {
                        ProgressDlgRunner.DoWorkWithModal((progress) =>
                        {
                            progress.Report(Resources.STR_STAUS_MSG_IN_PROGRESS);
                            if (profile != null)
                            {
                                bReturn = ModifyProfile(profile, gatewayCommand);
                            }
                        });
                        if (bReturn)
                        {
                            ShowStatusPopup(true, Resources.STR_STATUS_MSG_PROFILE_MODIFY_SUCCESS);
                        }
                        else
                        {
                            ShowStatusPopup(false, Resources.STR_STATUS_MSG_PROFILE_MODIFY_FAILED);
                        }
                    }
                }
            }

            return bReturn;
        }

        private bool DoDeleteProfile(object? objSelected)
        {
            bool bReturn = false;
            // Anything other than an explicit Confirm returns false without deleting or showing a
            // popup.
            var result = PromptConfirmDialog(Resources.STR_DELETE, Resources.STR_MESSAGE_DELETE_PROFILE, Resources.STR_CONFIRM_ACTION_MESSAGE, DialogButtonSet.Confirm_Cancel, DialogType.Error);
            if (result == iPrint.Common.MVVM.DialogService.DialogAction.Confirm)
            {

                ProgressDlgRunner.DoWorkWithModal((progress) =>
                {
                    progress.Report(Resources.STR_STAUS_MSG_IN_PROGRESS);
                    bReturn = DeleteDriverProfile(objSelected);
                });
                if (bReturn)
                {
                    ShowStatusPopup(true, Resources.STR_STATUS_MSG_PROFILE_DELETE_SUCCESS);
                }
                else
                {
                    ShowStatusPopup(false, Resources.STR_STATUS_MSG_PROFILE_DELETE_FAILED);
                }
            }

            return bReturn;
        }

        protected override async Task DoRefreshData()
        {
            // This reloads synchronously, then raises a property change with an empty name, which
            // WPF bindings treat as every property changing. PrinterDriverProfiles is then re-read
            // and rebinds to the new collection.
            RefreshDriverProfiles();
            await Task.Run(() => OnPropertyChanged(""));
        }

        private bool CopyProfile(object? objSelected, List<PSMInfo> psmList)
        {
            bool bReturn = false;

            System.Collections.IList? items = objSelected as System.Collections.IList;
            if (items != null)
            {
                // Every selected profile is copied to every chosen target. For example, two
                // profiles and three targets make six calls. One success is enough to return true,
                // and LastStatus ends holding the status of the last call.
                foreach (UIDriverProfileItem profile in items)
                {
                    foreach (PSMInfo psmInfo in psmList)
                    {
                        // A fresh DriverProfileId is built from the UI item for each call.
                        DriverProfileId profileId = new DriverProfileId(profile);
                        LastStatus = _driverProfileWrapper.CopyDriverProfile(profileId, psmInfo);
                        if (LastStatus.IsSuccess)
                        {
                            bReturn = true;
                        }
                    }
                }
            }

            if (bReturn)
            { // only do refresh data when any one copy operation is successfully done.
                RefreshData();
            }
            return bReturn;
        }
        
        private bool ModifyProfile(DriverProfileId profile, string? gatewayCommand)
        {
            bool bReturn = false;

            // The gateway command may be null when no BiDi printer was chosen or the dialog did
            // not succeed.
            LastStatus = _driverProfileWrapper.ModifyDriverProfile(profile, gatewayCommand);
            if (LastStatus.IsSuccess)
            {
                bReturn = true;
            }

            if (bReturn)
            { 
                RefreshData();
            }
            return bReturn;
        }

        private bool DeleteDriverProfile(object? objSelected)
        {
            bool bReturn = false;
            System.Collections.IList? items = objSelected as System.Collections.IList;
            if (items != null)
            {
                // Each selected profile is removed separately. The result is true if any removal
                // succeeded, and LastStatus keeps only the last attempt's status.
                foreach (UIDriverProfileItem profile in items)
                {
                    LastStatus = _driverProfileWrapper.RemoveDriverProfile(profile);
                    if (LastStatus.IsSuccess)
                    {
                        bReturn = true;
                    }
                }
            }

            if (bReturn)
            { // only do refresh data when any one delete operation is successfully done.
                RefreshData();
            }
            return bReturn;
        }

        private void RefreshData()
        {
            // The reload is started and not awaited. Callers go on to show their popup before the
            // list changes, and the reload runs off the calling thread.
            Task.Run(() => DoRefreshData());
        }

        private bool RefreshDriverProfiles()
        {
            bool bReturn = false;

            List<DriverProfileId> profileIdList = new List<DriverProfileId>();
            LastStatus = _driverProfileWrapper.GetDriverProfiles(profileIdList);
            // On failure the existing collection is kept, and LastStatus records why.
            if (LastStatus.IsSuccess)
            {
                _driverProfiles = new ObservableCollection<UIDriverProfileItem>(from x in profileIdList select new UIDriverProfileItem(x));
                bReturn = true;
            }

            return bReturn;
        }

        public override async Task RefreshViewModel()
        {
            await base.RefreshViewModel();
        }
    }
}
