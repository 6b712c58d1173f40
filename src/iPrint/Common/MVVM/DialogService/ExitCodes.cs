/*
 * Outcomes backed by int: Failed is 0, Success 1, UserCancelled 2.
 */
namespace iPrint.Common.MVVM.DialogService
{
    public enum ExitCodes: int
    {
        Failed,
        Success,
        UserCancelled
    }
}
