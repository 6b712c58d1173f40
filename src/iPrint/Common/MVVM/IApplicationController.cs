/*
 * Application-controller contract with login state plus the Logout inherited from ILogout.
 */
namespace iPrint.Common.MVVM
{
    public interface IApplicationController : ILogout
    {
        bool IsLoggedIn { get; }
    }
    public interface ILogout
    {
        void Logout();
    }
}
