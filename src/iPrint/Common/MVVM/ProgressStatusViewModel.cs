using iPrint.Common.MVVM.ViewModel;

namespace iPrint.Common.MVVM
{
    /// <summary>
    /// View model of a progress window; it receives each progress report on the UI thread.
    /// </summary>
    public abstract class ProgressStatusViewModel : BaseViewModel
    {
        internal abstract void ProgressUpdate<T>(T data);
    }
}
