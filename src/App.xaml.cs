using System.Windows;

namespace iPrintManage
{
    /// <summary>
    /// The application; App.xaml opens the main window and maps each view model to its view.
    /// </summary>
    public partial class App : Application
    {
    }
}
