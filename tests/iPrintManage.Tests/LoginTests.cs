/*
 * Logs in and out through the shared ApplicationController and checks the status and context that
 * each outcome leaves behind, and also tests the login field validators. The controller outlives
 * each test, so the failing-login tests call Logout first so that an earlier session can't decide
 * their result. The collection attribute keeps the other controller tests from running alongside
 * these.
 */
using iPrint.Common.MVVM;
using iPrint.Common.Net;
using iPrintManage.Common;
using iPrintManage.Localization;
using System.Threading.Tasks;
using Xunit;

namespace iPrintManage.Tests
{
    [Collection(ControllerCollection.Name)]
    public class LoginTests
    {
        private ApplicationController Controller => ApplicationController.Current;

        [Fact]
        public void AdminLoginSucceedsAndFillsTheContext()
        {
            ControllerCollection.LoginAsAdmin();

            Assert.True(Controller.IsLoggedIn);
            Assert.True(Controller.LastStatus.IsSuccess);
            // The hostname is kept exactly as typed, here localhost.
            Assert.Equal("localhost", Controller.PrintServer.ServerHostname);
            Assert.True(Controller.PrintServer.Context.Authenticated);
            Assert.Equal("admin", Controller.PrintServer.Context.UserName);
        }

        [Fact]
        public async Task WrongPasswordIsRefusedAsInvalidCredentials()
        {
            Controller.Logout();

            Assert.False(await Controller.iPrintAdminLogin("127.0.0.1", "admin", "wrong"));

            Assert.False(Controller.IsLoggedIn);
            Assert.Equal(iStatus.UNAUTHORIZED, Controller.LastStatus.Status);
            Assert.Equal(Resources.STR_ERROR_INVALID_CREDENTIALS, Controller.LastStatus.Status.GetLocaleMessage());
        }

        [Fact]
        public async Task UnknownServerIsReportedUnreachable()
        {
            Controller.Logout();

            // A name that is neither an IP address nor this machine gives UNRESOLVED and leaves no
            // PrintServer set. UNRESOLVED still maps to the unreachable message.
            Assert.False(await Controller.iPrintAdminLogin("no-such-server.invalid", "admin", "Passw0rd"));

            Assert.Null(Controller.PrintServer);
            Assert.Equal(iStatus.UNRESOLVED, Controller.LastStatus.Status);
            Assert.Equal(Resources.STR_ERROR_SERVER_UNREACHABLE, Controller.LastStatus.Status.GetLocaleMessage());
        }

        [Fact]
        public async Task LoginAfterAFailureSucceeds()
        {
            Controller.Logout();
            // A failed attempt leaves the controller usable, and the next admin login replaces the
            // failure status with SUCCESS.
            Assert.False(await Controller.iPrintAdminLogin("localhost", "admin", "wrong"));

            ControllerCollection.LoginAsAdmin();

            Assert.Equal(iStatus.SUCCESS, Controller.LastStatus.Status);
        }

        [Fact]
        public void LogoutClearsTheSession()
        {
            ControllerCollection.LoginAsAdmin();

            Controller.Logout();

            Assert.False(Controller.IsLoggedIn);
            Assert.Null(Controller.PrintServer);
            // After logout the last status still reads as success.
            Assert.True(Controller.LastStatus.IsSuccess);
        }

        [Fact]
        public void LoginFieldsAreValidated()
        {
            Assert.True(Validators.IsValidHostOrIPAddress("print-server.example.test"));
            // An IPv6 loopback address is accepted as well as host names, while a space makes a
            // host name invalid.
            Assert.True(Validators.IsValidHostOrIPAddress("::1"));
            Assert.False(Validators.IsValidHostOrIPAddress("print server"));
            Assert.True(Validators.IsValidUserName("admin"));
            Assert.False(Validators.IsValidUserName("ad min"));
            // User names reject both spaces and the asterisk.
            Assert.False(Validators.IsValidUserName("admin*"));
        }
    }
}
