using iPrintManage.Common;
using Xunit;

namespace iPrintManage.Tests
{
    /// <summary>
    /// ApplicationController is one shared instance, so the tests that use it run one at a time.
    /// </summary>
    [CollectionDefinition(Name)]
    public class ControllerCollection
    {
        public const string Name = "ApplicationController";

        /// <summary>
        /// The account that the stand-in server of stubs/ accepts on this machine.
        /// </summary>
        public static void LoginAsAdmin()
        {
            Assert.True(ApplicationController.Current.iPrintAdminLogin("localhost", "admin", "Passw0rd").Result);
        }
    }
}
