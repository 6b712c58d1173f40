/*
 * Exercises DriverProfileWrapper's create, list, modify, copy and remove calls on the print
 * managers of the logged-in server. The constructor logs in as admin through the shared
 * ApplicationController, and the collection attribute keeps these tests from running alongside the
 * other tests that use it. Profiles are found again by listing them all and matching on the name,
 * so each test uses its own profile name. The helpers assert success along the way, so a failing
 * setup stops the test early.
 */
using iPrint.Common.Globals;
using iPrint.Common.Net;
using iPrint.Common.Print;
using iPrint.Common.Utils;
using iPrintManage.Common;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace iPrintManage.Tests
{
    /// <summary>
    /// The profile jobs as the view models call them, on the print managers of the stand-in server.
    /// </summary>
    [Collection(ControllerCollection.Name)]
    public class DriverProfileWrapperTests
    {
        private readonly DriverProfileWrapper _wrapper = new DriverProfileWrapper();

        public DriverProfileWrapperTests()
        {
            ControllerCollection.LoginAsAdmin();
        }

        private PrinterDriverInfo StoreDriver()
        {
            List<PrinterDriverInfo> drivers = new List<PrinterDriverInfo>();
            // GetPrinterDrivers is async and fills the list passed in, and RunSync blocks until it
            // finishes. Only drivers for this machine's OS are requested, and First throws if the
            // store has none for it.
            AsyncHelpers.RunSync(() => _wrapper.PrintServer.DriverStore.GetPrinterDrivers(Platform.OSType.OS_Id, drivers));
            return drivers.First();
        }

        private DriverProfileId Listed(string profileName)
        {
            List<DriverProfileId> profiles = new List<DriverProfileId>();
            Assert.True(_wrapper.GetDriverProfiles(profiles).IsSuccess);
            // SingleOrDefault gives null when no profile has the name, which
            // RemoveDeletesTheProfileOnce relies on. It throws when two profiles share the name.
            return profiles.SingleOrDefault(p => p.ProfileName == profileName);
        }

        private DriverProfileId CreateFromStoreDriver(string profileName)
        {
            PrinterDriverInfo driver = StoreDriver();
            // Passing a driver and a null existing profile creates the profile from the store
            // driver. The driver's ResourceName goes in as the printer model, and the last
            // argument is null.
            Assert.True(_wrapper.CreateDriverProfile(profileName, driver, null, driver.ResourceName, null).IsSuccess);
            return Listed(profileName);
        }

        [Fact]
        public void CreateFromAStoreDriverListsTheProfile()
        {
            PrinterDriverInfo driver = StoreDriver();

            DriverProfileId profile = CreateFromStoreDriver("From driver");

            Assert.Equal(driver.DriverName, profile.DriverName);
            Assert.Equal(driver.ResourceName, profile.PrinterModel);
            // The profile's OS is this machine's OS, the same one the driver was listed under.
            Assert.Equal(Platform.OSType, profile.ResourceOS);
            Assert.False(string.IsNullOrEmpty(profile.CreationTime));
        }

        [Fact]
        public void DuplicateNameGivesTheProfileNameInUseConflict()
        {
            CreateFromStoreDriver("Duplicate");
            PrinterDriverInfo driver = StoreDriver();

            iReturnStatus status = _wrapper.CreateDriverProfile("Duplicate", driver, null, driver.ResourceName, null);

            // The returned status is the very object the wrapper keeps as LastStatus.
            Assert.Same(status, _wrapper.LastStatus);
            Assert.Equal(iStatus.CLIENT_ERR_CONFLICT, status.Status);
            // The raw IPP status code is checked alongside the iStatus, compared as an unsigned
            // value.
            Assert.Equal(0x0440u, (uint)status.IppStatusCode);
        }

        [Fact]
        public void CreateFromAnExistingProfileTakesItsDriver()
        {
            DriverProfileId existing = CreateFromStoreDriver("Source profile");

            // With a null driver and an existing profile, the new profile takes its driver name
            // and resource URI from that profile. The model given here replaces the source
            // profile's model.
            Assert.True(_wrapper.CreateDriverProfile("From profile", null, existing, "Real model", "gateway --load").IsSuccess);

            DriverProfileId created = Listed("From profile");
            Assert.Equal(existing.DriverName, created.DriverName);
            Assert.Equal(existing.ResourceURI, created.ResourceURI);
            Assert.Equal("Real model", created.PrinterModel);
        }

        [Fact]
        public void ModifyKeepsTheProfile()
        {
            DriverProfileId profile = CreateFromStoreDriver("To modify");

            // Only the command argument is passed. Afterward the profile must still be listed
            // under its name with the same driver.
            Assert.True(_wrapper.ModifyDriverProfile(profile, "gateway --bidi").IsSuccess);

            Assert.Equal(profile.DriverName, Listed("To modify").DriverName);
        }

        [Fact]
        public void ProfileWhoseDriverIsNotInTheStoreCannotBeModified()
        {
            // Built locally and never created, with a driver name the store does not hold. Modify
            // must fail and must also record the failure in LastStatus.
            DriverProfileId profile = new DriverProfileId("No driver", Platform.OSType, "Driver not in store", "ipp://localhost/none", null);

            Assert.False(_wrapper.ModifyDriverProfile(profile, null).IsSuccess);
            Assert.False(_wrapper.LastStatus.IsSuccess);
        }

        [Fact]
        public void CopyListsTheProfileOnTheDestinationPrintManager()
        {
            DriverProfileId profile = CreateFromStoreDriver("To copy");
            // Picks a running print manager other than the local one. First throws if the server
            // lists no such print manager.
            PSMInfo destination = _wrapper.PrintServer.PSMList.First(p => !p.IsLocalPSM && p.PsmStatus == PSMStatus.Running);

            Assert.True(_wrapper.CopyDriverProfile(profile, destination).IsSuccess);

            // Listing goes through the current print manager, so the test switches to the
            // destination to look there. It switches back in finally because the controller is
            // shared with later tests.
            _wrapper.PrintServer.ChangeCurrentPsm(destination);
            try
            {
                Assert.Equal(profile.DriverName, Listed("To copy").DriverName);
            }
            finally
            {
                _wrapper.PrintServer.ChangeCurrentPsm(_wrapper.PrintServer.LocalRunningPSM);
            }
        }

        [Fact]
        public void CopyOfAProfileThatIsNotStoredFails()
        {
            PrinterDriverInfo driver = StoreDriver();
            // Has the same driver as a real profile but was never created, so there is nothing to
            // copy from the source.
            DriverProfileId profile = new DriverProfileId("Never created", driver.OSType, driver.DriverName, driver.ResourceURI, null);
            PSMInfo destination = _wrapper.PrintServer.PSMList.First(p => !p.IsLocalPSM && p.PsmStatus == PSMStatus.Running);

            Assert.False(_wrapper.CopyDriverProfile(profile, destination).IsSuccess);
        }

        [Fact]
        public void RemoveDeletesTheProfileOnce()
        {
            DriverProfileId profile = CreateFromStoreDriver("To remove");

            Assert.True(_wrapper.RemoveDriverProfile(profile).IsSuccess);

            Assert.Null(Listed("To remove"));
            // A second removal of the same profile fails rather than passing quietly.
            Assert.False(_wrapper.RemoveDriverProfile(profile).IsSuccess);
        }
    }
}
