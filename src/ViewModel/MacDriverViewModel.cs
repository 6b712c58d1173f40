/*
 * Manages Mac printer drivers and the driver packages that can be tied to them, on top of the
 * shared driver-management base. A refresh pulls every Mac resource from the driver store and
 * splits it into drivers and packages, with a None placeholder added first to the package list.
 * Selecting one driver looks up its package by matching the driver's PDEName against package
 * names, and selecting several clears that lookup. The add, delete and associate package commands
 * each run their store call inside a modal progress dialog, then start a background refresh and
 * show a status popup.
 */
using iPrint.Common.Application;
using iPrint.Common.Logging;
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
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;

namespace iPrintManage.ViewModel
{
    /// <summary>
    /// Relies on the base class for the selected driver, the multi-selection list, LastStatus and
    /// RefreshData; only the package side is handled here.
    /// </summary>
    public class MacDriverViewModel : ManageDriverViewModel
    {        
        /// <summary>
        /// Feeds the package file dialog. The All Files entry lets a file with another extension
        /// through, and GetUploadDriverPkgZIP then leaves its resource type at 0.
        /// </summary>
        private const string FILE_DIALOG_FILTER_MAC_PDE = "Mac Driver Package (*.dmg, *.pkg)|*.dmg;*.pkg|All Files|*.*";
        /// <summary>
        /// Single supported platform. Field initializers run before the base constructor, so this
        /// array is already set when the base constructor calls GetSupportedOSTypes.
        /// </summary>
        private PlatformOSType[] _macOSTypes = { PlatformOSType.Get(OSTypeId.Mac) };

        /// <summary>
        /// Both lists stay null until DoRefreshData runs, and each refresh replaces them with new
        /// collections instead of clearing them. Code that indexes them, such as
        /// _macDriverPackages[0], therefore needs a finished refresh first.
        /// </summary>
        private ObservableCollection<PrinterDriverInfo> _macDrivers = null;
        private ObservableCollection<PrinterDriverInfo> _macDriverPackages = null;
        /// <summary>
        /// Reused for every read of MacDriverPackages; only its Source is swapped to the current
        /// package list.
        /// </summary>
        private CollectionViewSource _driverPackagesCollViewSource = new CollectionViewSource();
        /// <summary>
        /// Package resolved for the selected driver. Null means the single-driver lookup was
        /// cleared, as after a multi-select, while a NoneDriverPackage means the lookup found no
        /// match.
        /// </summary>
        private PrinterDriverInfo _associatedDriverPackage;
        private PrinterDriverInfo _selectedDriverPackage;
        #region Mac Properties

        /// <summary>
        /// Wraps the base SelectedDriver and also resolves that driver's package, pushing it into
        /// SelectedDriverPackage.
        /// </summary>
        public PrinterDriverInfo SelectedMacDriver
        {
            get { return SelectedDriver; }
            set
            {
                SelectedDriver = value;                

                if (SelectedDriver != null && !string.IsNullOrEmpty(SelectedDriver.PDEName))
                {
                    // Resolved associated PDE
                    PrinterDriverInfo associatedPDE = null;
                    // Linear scan by exact, case-sensitive name, where the first match wins.
                    // Example: PDEName "FooPDE" picks the package whose DriverName is "FooPDE";
                    // with no such package the result stays null.
                    foreach (PrinterDriverInfo pde in _macDriverPackages)
                    {
                        if (SelectedDriver.PDEName.Equals(pde.DriverName))
                        {
                            associatedPDE = pde;
                            break;
                        }
                    }
                    _associatedDriverPackage = associatedPDE;
                }
                else
                {                    
                    _associatedDriverPackage = null;
                }

                // A null driver, an empty PDEName and a PDEName with no matching package all end
                // here and fall back to the None placeholder, which DoRefreshData puts at index 0.
                if (_associatedDriverPackage == null)
                {
                    // Select the default value
                    _associatedDriverPackage = _macDriverPackages[0];  // None
                }

                // Going through the property setter also raises CanDeleteDriverPackage for the new
                // package.
                SelectedDriverPackage = _associatedDriverPackage;
                // Raised by hand because the name is computed from _associatedDriverPackage and has
                // no setter of its own.
                OnPropertyChanged("AssociatedDriverPackageName");
            }
        }

        /// <summary>
        /// Alias for the base multi-selection list, which CanAssociatedDriverPackage and
        /// AssociateDriverPackage read.
        /// </summary>
        public ObservableCollection<PrinterDriverInfo> SelectedMacDrivers
        {
            get { return SelectedDrivers; }
            set
            {
                SelectedDrivers = value;
            }
        }

        /// <summary>
        /// Reassigns Source on each read because DoRefreshData replaces _macDriverPackages with a
        /// new collection.
        /// </summary>
        public CollectionViewSource MacDriverPackages
        {
            get
            {
                _driverPackagesCollViewSource.Source = _macDriverPackages;
                return _driverPackagesCollViewSource;
            }
        }

        /// <summary>
        /// Returns the localized no-package text when the lookup found nothing and the package name
        /// when it found one. It is blank when no driver is selected, or when a multi-select in
        /// DoSelectionChanged has cleared the lookup.
        /// </summary>
        public string AssociatedDriverPackageName
        {
            get
            {
                string driverNameText;
                if (SelectedDriver != null)
                {
                    if (_associatedDriverPackage != null)
                    {
                        if (_associatedDriverPackage is NoneDriverPackage)
                        {
                            driverNameText = Resources.STR_NO_ASSOCIATED_PKG;
                        }
                        else
                        {
                            driverNameText = _associatedDriverPackage.DriverName;
                        }
                    }
                    else
                    {
                        driverNameText = "";    // Legacy Mac Driver
                    }
                }
                else
                {
                    driverNameText = "";
                }
                return driverNameText;
            }
        }

        public PrinterDriverInfo SelectedDriverPackage
        {
            get { return _selectedDriverPackage; }
            set
            {
                _selectedDriverPackage = value;
                OnPropertyChanged("SelectedDriverPackage");
                OnPropertyChanged("CanDeleteDriverPackage");
            }
        }

        /// <summary>
        /// True whenever at least one driver is selected, including several. The None package can
        /// then be associated too, and AssociateDriverPackage sends it as a null package.
        /// </summary>
        public bool CanAssociatedDriverPackage
        {
            get {
                bool bCanAssociate = false;

                if (SelectedMacDrivers != null && SelectedMacDrivers.Count > 0)
                {
                    bCanAssociate = true;
                }
                return bCanAssociate;
            }
        }

        /// <summary>
        /// Identifies the placeholder by its display name rather than its type; the None entry that
        /// DoRefreshData names with STR_SELECTION_NONE therefore reports false here.
        /// </summary>
        public bool CanDeleteDriverPackage
        {
            get {
                bool bCanDelete = false;
                if (_selectedDriverPackage != null && _selectedDriverPackage.DriverName != Resources.STR_SELECTION_NONE)
                { 
                    bCanDelete = true;
                }
                return bCanDelete; 
            }
        }

        #endregion //Mac Properties

        #region Mac Commands

        /// <summary>
        /// Each command is built by its getter on first read and then reused. Each can-execute test
        /// returns true, so none of these commands disables itself.
        /// </summary>
        private ICommand _addDriverPackageCommand;
        private ICommand _deleteDriverPackageCommand;
        private ICommand _associateDriverPkgCommand;

        public ICommand AddDriverPackageCommand
        {
            get
            {
                if (_addDriverPackageCommand == null)
                {
                    _addDriverPackageCommand = new RelayCommand<object>(o =>
                    {
                        AddDriverPackage(o);
                    }, o =>
                    {
                        return true;
                    });
                }
                return _addDriverPackageCommand;
            }
        }
        public ICommand DeleteDriverPackageCommand
        {
            get
            {
                if (_deleteDriverPackageCommand == null)
                {
                    _deleteDriverPackageCommand = new RelayCommand<object>(o =>
                    {
                        DeleteDriverPackage(o);
                    }, o =>
                    {
                        return true;
                    });
                }
                return _deleteDriverPackageCommand;
            }
        }

        public ICommand AssociateDriverPkgCommand
        {
            get
            {
                if (_associateDriverPkgCommand == null)
                {
                    _associateDriverPkgCommand = new RelayCommand<object>(o =>
                    {
                        AssociateDriverPackage(o);
                    }, o =>
                    {
                        return true;
                    });
                }
                return _associateDriverPkgCommand;
            }
        }

        #endregion // Mac Commands

        #region Mac Constructor
        /// <summary>
        /// All setup happens in the base constructor, which selects the first supported OS type.
        /// </summary>
        public MacDriverViewModel() : base()
        {
        }
        #endregion //Mac Constructor

        /// <summary>
        /// Returns a new collection on each call, wrapping the single Mac entry.
        /// </summary>
        protected override ObservableCollection<PlatformOSType> GetSupportedOSTypes()
        {
            return new ObservableCollection<PlatformOSType>(_macOSTypes);
        }

        /// <summary>
        /// With more than one driver selected, one package cannot be shown for all of them. The
        /// lookup is therefore cleared and the picker reset to the None entry, which makes
        /// AssociatedDriverPackageName read blank.
        /// </summary>
        protected override void DoSelectionChanged()
        {
            base.DoSelectionChanged();
            if (SelectedMacDrivers.Count > 1)
            {
                // Clear associated package 
                _associatedDriverPackage = null;
                SelectedDriverPackage = _macDriverPackages[0];  // None
                OnPropertyChanged("AssociatedDriverPackageName");
            }
            OnPropertyChanged("CanAssociatedDriverPackage");
        }

        /// <summary>
        /// Read by the base PrinterDrivers getter; only resources of type printer-driver end up in
        /// this list.
        /// </summary>
        protected override ObservableCollection<PrinterDriverInfo> GetPrinterDrivers()
        {
            return _macDrivers;
        }

        /// <summary>
        /// Mac drivers are uploaded as PPD files through the shared PPD path; packages go through
        /// GetUploadDriverPkgZIP instead.
        /// </summary>
        protected override bool GetUploadDriverZIP(ref string zippedFilePath, ref UploadResourceInfo uploadInfo)
        {
            return PpdGetUploadDriverZIP(ref zippedFilePath, ref uploadInfo);
        }

        protected override bool IsUploadSupported()
        {
            return true;
        }

        /// <summary>
        /// Awaits the store read, sets LastStatus from it, and rebuilds both lists from scratch
        /// before the base refresh runs.
        /// </summary>
        protected override async Task DoRefreshData()
        {
            List<PrinterDriverInfo> driver_resources = new List<PrinterDriverInfo>();
            LastStatus = await DriverStore.GetPrinterDrivers(OSTypeId.Mac, driver_resources);

            _macDrivers = new ObservableCollection<PrinterDriverInfo>();
            _macDriverPackages = new ObservableCollection<PrinterDriverInfo>();
            // The None placeholder is added before any store resource, which keeps it at index 0
            // where the selection code expects it.
            _macDriverPackages.Add(new NoneDriverPackage() { DriverName = Resources.STR_SELECTION_NONE });

            foreach (PrinterDriverInfo resource in driver_resources)
            {
                // Any resource type other than printer-driver counts as a package.
                if (resource.ResourceType == "printer-driver")
                {
                    _macDrivers.Add(resource);
                }
                else
                {
                    _macDriverPackages.Add(resource);
                }
            }
            await base.DoRefreshData();
        }

        public override async System.Threading.Tasks.Task RefreshViewModel()
        {
            await base.RefreshViewModel();
        }

        //ICommand
        private bool AddDriverPackage(object o)
        {
            // Follows the same flow as the base DoAddPrinterDriver, but builds the upload from a
            // .dmg or .pkg file.
            bool bReturn = false;
            string zippedFilePath = null;
            UploadResourceInfo uploadInfo = null;

            // Upload DR on separate thread and block until done 
            ProgressDlgRunner.DoWorkWithModal(progress =>
            {
                progress.Report(Resources.STR_STAUS_MSG_IN_PROGRESS);
                // A false result covers a closed dialog, a file without an extension and a failed
                // compression. All of these are recorded as cancelled, so no popup appears.
                if (GetUploadDriverPkgZIP(ref zippedFilePath, ref uploadInfo))
                {
                    LastStatus = AsyncHelpers.RunSync<iReturnStatus>(() => DriverStore.UploadPrinterResource(DriverOSType.OS_Id, uploadInfo, zippedFilePath));
                }
                else
                {
                    LastStatus.SetStatus(iStatus.CANCELLED, 0);  // Cancel/Exit operation from File Dialog
                }                
            });

            // RefreshData runs in the background and is not awaited, so this method returns before
            // the lists are rebuilt.
            if (LastStatus.IsSuccess)
            {
                RefreshData();
                bReturn = true;
            }
            if (LastStatus.Status != iStatus.CANCELLED)
            {
                if (bReturn)
                {
                    ShowStatusPopup(true, Resources.STR_STATUS_MSG_DRIVER_PKG_UPLOAD_SUCCESS);
                }
                else
                {
                    ShowStatusPopup(false, Resources.STR_STATUS_MSG_DRIVER_PKG_UPLOAD_FAILED);
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Opens the package file dialog, zips the chosen file and fills uploadInfo. It returns
        /// true only when the path has an extension and compression gives a non-empty path.
        /// Example: Foo.PKG gives name and nickname Foo and type MacSoftwareInstaller.
        /// </summary>
        protected bool GetUploadDriverPkgZIP(ref string zippedFilePath, ref UploadResourceInfo uploadInfo)
        {
            bool bReturn = false;

            FileIOService fileIOService = new FileIOService();
            string driverFilePath = fileIOService.SelectFileDialog(FILE_DIALOG_FILTER_MAC_PDE);

            string driverFileExt = Path.GetExtension(driverFilePath);
            if (!string.IsNullOrEmpty(driverFilePath) && !string.IsNullOrEmpty(driverFileExt))
            {
                string driverName = Path.GetFileNameWithoutExtension(driverFilePath);

                UploadResourceType resType = 0;

                // Lower-casing lets .DMG and .PKG match; any other extension keeps resType at 0.
                switch (driverFileExt.ToLowerInvariant())
                {
                    case ".dmg":
                        resType = UploadResourceType.MacPPDMetaData;
                        break;
                    case ".pkg":
                        resType = UploadResourceType.MacSoftwareInstaller;
                        break;
                }

                // zippedFilePath is written even when compression returns empty, but uploadInfo is
                // then left as passed in.
                zippedFilePath = iPrintClientAccess.CompressDriverFile(driverFilePath);
                if (!string.IsNullOrEmpty(zippedFilePath))
                {
                    uploadInfo = new UploadResourceInfo();
                    uploadInfo.ResourceType = resType;
                    uploadInfo.DriverName = driverName;
                    uploadInfo.DriverNickname = driverName;
                    uploadInfo.DriverZipFilePath = zippedFilePath;
                    bReturn = true;
                }
            }
            return bReturn;
        }

        private bool DeleteDriverPackage(object o)
        {
            bool bReturn = false;

            // Nothing runs, not even a refresh or popup, unless the user confirms.
            if (PromptConfirmDialog(Resources.STR_DELETE, Resources.STR_MESSAGE_DELETE_DRIVER_PACKAGE, Resources.STR_CONFIRM_ACTION_MESSAGE,
                DialogButtonSet.Confirm_Cancel, DialogType.Error) == DialogAction.Confirm)
            {
                PrinterDriverInfo delete_driver_package = o as PrinterDriverInfo;
                if (delete_driver_package != null)
                {
                    // A null or non-driver argument and the None placeholder both skip the store
                    // call and end in the failure popup.
                    if (!(delete_driver_package is NoneDriverPackage))
                    {
                        // Determine if we are removing a MacOS PDE; If so find all print drivers using this PDE
                        List<PrinterDriverInfo> associatedPPDs = new List<PrinterDriverInfo>();
                        // Collects every driver whose PDEName names this package, so the store
                        // receives them together with the package. Drivers without a PDEName are
                        // skipped.
                        foreach (PrinterDriverInfo ppd in _macDrivers)
                        {
                            if (!string.IsNullOrEmpty(ppd.PDEName))
                            {
                                if (ppd.PDEName.Equals(delete_driver_package.DriverName))
                                {
                                    // Found PPD associated with this package
                                    associatedPPDs.Add(ppd);
                                }
                            }
                        }

                        // Delete print driver package on separate thread and block until done 
                        ProgressDlgRunner.DoWorkWithModal(progress =>
                        {
                            progress.Report(Resources.STR_STAUS_MSG_IN_PROGRESS);
                            LastStatus = AsyncHelpers.RunSync<iReturnStatus>(() => DriverStore.DeleteMacDriverPackage(DriverOSType.OS_Id, delete_driver_package, associatedPPDs));
                        });

                        if (LastStatus.IsSuccess)
                        {
                            bReturn = true;
                        }
                    }
                }
                // Runs after any confirmed attempt, whether or not the store call happened or
                // succeeded.
                RefreshData(); 
                if (bReturn)
                {
                    ShowStatusPopup(true, Resources.STR_STATUS_MSG_DRIVER_PKG_DELETE_SUCCESS);
                }
                else
                {
                    ShowStatusPopup(false, Resources.STR_STATUS_MSG_DRIVER_PKG_DELETE_FAILED);
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Applies SelectedDriverPackage to every selected driver and returns true when at least
        /// one association succeeds.
        /// </summary>
        private bool AssociateDriverPackage(object o)
        {
            bool bReturn = false;

            // Copied to a list so that selection changes while the dialog runs don't alter the
            // loop.
            List<PrinterDriverInfo> associatePPDs = SelectedMacDrivers.ToList<PrinterDriverInfo>();
            PrinterDriverInfo associatePDE = SelectedDriverPackage;
            // The None entry is sent to the store as a null package.
            if (SelectedDriverPackage is NoneDriverPackage)
            {
                associatePDE = null;
            }     

            // Associate Printer Drivers with the selected Driver Package/PDE on separate thread and block until done
            ProgressDlgRunner.DoWorkWithModal(progress =>
            {
                progress.Report(Resources.STR_STAUS_MSG_IN_PROGRESS);
                foreach (PrinterDriverInfo ppd in associatePPDs)
                {
                    LastStatus = AsyncHelpers.RunSync<iReturnStatus>(() => DriverStore.AssociateMacPPDToPDE(DriverOSType.OS_Id, ppd, associatePDE));
                    // LastStatus keeps only the last driver's status, while bReturn records
                    // whether any call succeeded. Example: with three drivers where the second
                    // fails, bReturn is true, the failure is only logged, and the success popup
                    // shows.
                    if (LastStatus.IsSuccess)
                    {
                        bReturn = true;
                    }
                    else
                    {
                        // Log error ; let association continue since we do allow user to select multiple IDS
                        Logger.Error("AssociateDriverPackage() : Failed to associate PPD:[{0}] PDE:[{1}] with error {2}", ppd, associatePDE, LastStatus.Status);
                    }
                }
            });

            // Refresh and popup follow every attempt. An empty selection makes no store call and
            // gets the failure popup.
            RefreshData();
            if (bReturn)
            {
                ShowStatusPopup(true, Resources.STR_STATUS_MSG_DRIVER_PKG_ASSOC_SUCCESS);
            }
            else
            {
                ShowStatusPopup(false, Resources.STR_STATUS_MSG_DRIVER_PKG_ASSOC_FAILED);
            }
            return bReturn;
        }

    }
}
