/*
 * Kinds of dialog and the button sets a dialog can offer.
 */
namespace iPrintManage.ViewModel
{
    public enum DialogType
    {
        Info,
        Error,
        Alert,
    }

    public enum DialogButtonSet
    {
        OK,
        OK_Cancel,
        Yes_No,
        Confirm_Cancel,
        Continue_Cancel,
    }

}
