using System.Windows;

namespace iPrintManage
{
    /// <summary>
    /// The main window shows the navigator's current page.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
