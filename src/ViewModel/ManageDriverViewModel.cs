/*
 * Shared base for per-platform driver management screens. Subclasses supply the OS type list, the
 * driver list, how an upload ZIP is built and whether uploads are allowed. Setting DriverOSType
 * recomputes CanUploadDriver and makes the view re-read PrinterDrivers, which pulls the list from
 * the subclass on each read. Adding and deleting drivers run inside a modal progress dialog,
 * record the store outcome in LastStatus, start a background RefreshData and report through a
 * status popup. PpdGetUploadDriverZIP is a shared PPD picker and packager that a subclass can
 * return from GetUploadDriverZIP.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Input;

using iPrint.Common.Print;
using iPrint.Common.Application;
using iPrint.Common.Utils;
using iPrint.Common.Logging;
using iPrint.Common.MVVM;
using iPrint.Common.Net;
using System.IO;
using System.Windows;
using System.Collections;
using iPrintManage.Common;
using iPrint.Common.MVVM.DialogService;

namespace iPrintManage.ViewModel
{
    public abstract class ManageDriverViewModel : UCBaseViewModel
    {
        /// <summary>
        /// Filter for the PPD picker in PpdGetUploadDriverZIP.
        /// </summary>
        private const string FILE_DIALOG_FILTER_PPD = "Linux/Mac Drivers (*.ppd)|*.ppd|All Files|*.*";

        #region Commands

        private ICommand _selectionChangedCommand;
        private ICommand _addDriverCommand;
        private ICommand _deleteDriverCommand;

        #endregion // Commands

        #region Private Properities

        /// <summary>
        /// Both properties go through Controller.PrintServer on every access rather than caching
        /// the server.
        /// </summary>
        protected iPrintServer PrintServer
        {
            get { return Controller.PrintServer; }
        }

        protected DriverStore DriverStore
        {
            get { return Controller.PrintServer.DriverStore; }
        }
        #endregion // Private Properties

        #region Abstract Methods
        /// <summary>
        /// Called from the constructor through SupportedOSTypes, so an override runs before the
        /// subclass constructor body.
        /// </summary>
        protected abstract ObservableCollection<PlatformOSType> GetSupportedOSTypes();
        protected abstract ObservableCollection<PrinterDriverInfo> GetPrinterDrivers();
        protected abstract bool GetUploadDriverZIP(ref string zippedFilePath, ref UploadResourceInfo uploadInfo);
        protected abstract bool IsUploadSupported();
        #endregion //Abstract Methods

        #region UI Binding Proerties 

        public ObservableCollection<PlatformOSType> SupportedOSTypes
        {
            get { return GetSupportedOSTypes(); }
        }

        /// <summary>
        /// Setting the OS type drives the driver list: it refreshes CanUploadDriver and tells the
        /// view to re-read PrinterDrivers.
        /// </summary>
        public PlatformOSType DriverOSType
        {
            get { return _selectedOSType; }

            set
            {
                _selectedOSType = value;
                CanUploadDriver = IsUploadSupported();
                
                OnPropertyChanged("PrinterDrivers");
                OnPropertyChanged("CanUploadDriver");
            }
        }

        /// <summary>
        /// Returns the same CollectionViewSource each time. While no OS type is set, its Source is
        /// left untouched.
        /// </summary>
        public CollectionViewSource PrinterDrivers
        {
            get
            {            
                if (_selectedOSType != null)
                {
                    _printerDrivers = GetPrinterDrivers();
                    _driversCollViewSource.Source = _printerDrivers;
                }

                return _driversCollViewSource;
            }
        }

        /// <summary>
        /// Plain storage with no change notification; MacDriverViewModel adds a package lookup on
        /// top of this setter.
        /// </summary>
        public PrinterDriverInfo SelectedDriver
        {
            get { return _selectedDriver; }
            set
            {
                _selectedDriver = value;
            }
        }

        /// <summary>
        /// Starts as an empty collection, and CanDeleteDriver reads its Count.
        /// </summary>
        public ObservableCollection<PrinterDriverInfo> SelectedDrivers
        {
            get
            {
                return _selectedDrivers;
            }
            set
            {
                _selectedDrivers = value;
            }
        }

        public bool CanUploadDriver
        {
            get { return _canUploadDriver; }
            private set { _canUploadDriver = value; }
        }

        /// <summary>
        /// True when one or more drivers are selected; DoSelectionChanged raises its change notice.
        /// </summary>
        public bool CanDeleteDriver
        {
            get
            {
                bool bReturn = false;

                if (_selectedDrivers.Count > 0)
                {
                    bReturn = true;
                }
                return bReturn;
            }
        }

        #endregion //UI Binding Proerties 
        #region ICommands
        /// <summary>
        /// Parameterless command, so each selection change reaches subclasses through
        /// DoSelectionChanged.
        /// </summary>
        public ICommand SelectionChangedCommand
        {
            get
            {
                if (_selectionChangedCommand == null)
                {
                    _selectionChangedCommand = new RelayCommand(() =>
                    {
                        DoSelectionChanged();
                    });
                }
                return _selectionChangedCommand;
            }
        }

        public ICommand AddDriverCommand
        {
            get
            {
                if (_addDriverCommand == null)
                {
                    _addDriverCommand = new RelayCommand<object>(o =>
                    {
                        DoAddPrinterDriver(o);
                    }, o =>
                    {
                        // Uses CanUploadDriver, which only the DriverOSType setter assigns.
                        return CanUploadDriver;
                    });
                }
                return _addDriverCommand;
            }
        }

        public ICommand DeleteDriverCommand
        {
            get
            {
                if (_deleteDriverCommand == null)
                {
                    _deleteDriverCommand = new RelayCommand<object>(o =>
                    {
                        DoDeletePrinterDriver(o);
                    }, o =>
                    {
                        return true;
                    });
                }
                return _deleteDriverCommand;
            }
        }

        #endregion // IComamnds

        #region  Private Members

        private PlatformOSType _selectedOSType;
        private ObservableCollection<PrinterDriverInfo> _printerDrivers;
        private PrinterDriverInfo _selectedDriver;
        private CollectionViewSource _driversCollViewSource = new CollectionViewSource();

        // Multi-selected printer drivers
        private ObservableCollection<PrinterDriverInfo> _selectedDrivers = new ObservableCollection<PrinterDriverInfo>();
        private bool _canUploadDriver;
        #endregion //Private Members

        #region Constructor
        public ManageDriverViewModel()
        {
            // Assigning through the property runs its setter, so GetSupportedOSTypes and
            // IsUploadSupported are both called during construction.
            DriverOSType = SupportedOSTypes[0];
        }
        #endregion //Constructor

        #region Public Methods
        public async override Task RefreshViewModel()
        {
            await base.RefreshViewModel();
        }

        /// <summary>
        /// Starts DoRefreshData on a thread-pool task and returns at once without awaiting it.
        /// </summary>
        protected void RefreshData()
        {
            Task.Run(() => DoRefreshData());           
        }

        /// <summary>
        /// MacDriverViewModel calls this first and then adds its own change notices.
        /// </summary>
        protected virtual void DoSelectionChanged()
        {
            OnPropertyChanged("CanUploadDriver");
            OnPropertyChanged("CanDeleteDriver");
        }

        #endregion //Public Methods

        #region Private Methods

        /// <summary>
        /// Uses the subclass's GetUploadDriverZIP. A false return is recorded as CANCELLED, which
        /// suppresses the popup, so only a real store result is reported.
        /// </summary>
        private bool DoAddPrinterDriver(object obj)
        {
            bool bReturn = false;
            string zippedFilePath = null;
            UploadResourceInfo uploadInfo = null;

            // Upload DR on separate thread and block until done
            ProgressDlgRunner.DoWorkWithModal(progress =>
            {
                progress.Report(Localization.Resources.STR_STAUS_MSG_IN_PROGRESS);
                if (GetUploadDriverZIP(ref zippedFilePath, ref uploadInfo))
                {
                    LastStatus = AsyncHelpers.RunSync<iReturnStatus>(() => DriverStore.UploadPrinterResource(DriverOSType.OS_Id, uploadInfo, zippedFilePath));
                }
                else
                {
                    LastStatus.SetStatus(iStatus.CANCELLED, 0);  // Cancel/Exit operation from File Dialog
                }
            });

            if (LastStatus.IsSuccess)
            {
                // Refreshes only on success, and the refresh is not awaited.
                RefreshData();                
                bReturn = true;
            }

            if (LastStatus.Status != iStatus.CANCELLED)
            {
                if (bReturn)
                {
                    ShowStatusPopup(true, Localization.Resources.STR_STATUS_MSG_DRIVER_UPLOAD_SUCCESS);
                }
                else
                {
                    ShowStatusPopup(false, Localization.Resources.STR_STATUS_MSG_DRIVER_UPLOAD_FAILED);
                }
            }
            return bReturn;
        }

        private bool DoDeletePrinterDriver(object objSelected)
        {
            bool bReturn = false;

            if (PromptConfirmDialog(Localization.Resources.STR_DELETE, Localization.Resources.STR_MESSAGE_DELETE_DRIVER, Localization.Resources.STR_CONFIRM_ACTION_MESSAGE,
                DialogButtonSet.Confirm_Cancel, DialogType.Error) == DialogAction.Confirm)
            {
                // DeletePrinterDriver runs inside the progress worker, including its own
                // RefreshData on success.
                ProgressDlgRunner.DoWorkWithModal(progress =>
                {
                    progress.Report(Localization.Resources.STR_STAUS_MSG_IN_PROGRESS);
                    bReturn = DeletePrinterDriver(objSelected);
                });
                if (bReturn)
                {
                    ShowStatusPopup(true, Localization.Resources.STR_STATUS_MSG_DRIVER_DELETE_SUCCESS);
                }
                else
                {
                    ShowStatusPopup(false, Localization.Resources.STR_STATUS_MSG_DRIVER_DELETE_FAILED);
                }
            }
            return bReturn;
        }

        #endregion //Private Methods

        #region Virtual Implementation
        /// <summary>
        /// Accepts either a list of drivers from the multi-selection or a single PrinterDriverInfo;
        /// any other argument returns false without a store call. Returns true when at least one
        /// deletion succeeds, and refreshes only then.
        /// </summary>
        protected virtual bool DeletePrinterDriver(object objSelected)      // Allow overrides for type specific operation (ie.  Mac: delete PPD or Mac Driver Package)
        {
            bool bReturn = false;
            if (objSelected is IList)
            {
                IList driverList = (IList)objSelected;
                // The foreach casts each element to PrinterDriverInfo. Example: with three drivers
                // where the second fails, the failure is logged and the loop goes on. The call
                // returns true, with LastStatus holding the third result.
                foreach (PrinterDriverInfo driver in driverList)
                {
                    LastStatus = AsyncHelpers.RunSync<iReturnStatus>(() => DriverStore.DeletePrinterDriver(this.DriverOSType.OS_Id, driver));

                    if (LastStatus.IsSuccess)
                    {
                        bReturn = true;
                    }
                    else
                    {
                        // Log error ; let deletion continue since we do allow user to select multiple IDS
                        Logger.Error("DeletePrinterDriver() : Failed to delete driver: {0} ; with error {1}", driver.DriverName, LastStatus.Status);
                    }
                }
            }
            else if (objSelected is PrinterDriverInfo)
            {
                PrinterDriverInfo driver = objSelected as PrinterDriverInfo;
                LastStatus = AsyncHelpers.RunSync<iReturnStatus>(() => DriverStore.DeletePrinterDriver(this.DriverOSType.OS_Id, driver));

                if (LastStatus.IsSuccess)
                {
                    bReturn = true;
                }
            }

            if (bReturn)
            {
                RefreshData(); 
            }

            return bReturn;
        }
        #endregion //Virtual Methods
        #region Protected Methods

        /// <summary>
        /// Returns true only if the user picks a file, its PPD details can be read and compression
        /// gives a non-empty path. Name and nickname come from the PPD contents, not from the file
        /// name.
        /// </summary>
        protected bool PpdGetUploadDriverZIP(ref string zippedFilePath, ref UploadResourceInfo uploadInfo)
        {
            bool bReturn = false;

            FileIOService fileIOService = new FileIOService();
            string driverFilePath = fileIOService.SelectFileDialog(FILE_DIALOG_FILTER_PPD);
            if (!string.IsNullOrEmpty(driverFilePath))
            {
                string uploadDriverName = null;
                string uploadDriverNickname = null;

                if (iPrintClientAccess.GetPpdDriverDetails(driverFilePath, ref uploadDriverName, ref uploadDriverNickname))
                {
                    zippedFilePath = iPrintClientAccess.CompressDriverFile(driverFilePath);
                    if (!string.IsNullOrEmpty(zippedFilePath))
                    {
                        uploadInfo = new UploadResourceInfo();
                        uploadInfo.ResourceType = UploadResourceType.Ppd;
                        uploadInfo.DriverName = uploadDriverName;
                        uploadInfo.DriverNickname = uploadDriverNickname;
                        uploadInfo.DriverZipFilePath = zippedFilePath;
                        bReturn = true;
                    }                    
                }                
            }
            return bReturn;
        }

        #endregion //Protected Methods
    }
}
