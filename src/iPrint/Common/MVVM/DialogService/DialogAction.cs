/*
 * The choice a dialog closed with; Undefined is the default value.
 */
namespace iPrint.Common.MVVM.DialogService
{
    public enum DialogAction
    {
        Undefined,
        OK,
        Confirm,
        Yes,
        No,
        Continue,
        Cancel,
    }
}
