namespace iPrint.Common.MVVM.DialogService
{
    /// <summary>
    /// What a dialog hands back: the button's action, the exit code and an optional result object.
    /// </summary>
    public class DialogResult<T>
    {
        public DialogAction DialogAction { get; set; }
        public ExitCodes ExitCode { get; set; }
        public T ResultObject { get; set; }
    }
}
