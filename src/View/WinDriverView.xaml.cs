/*
 * WPF user control whose constructor only builds the layout declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;

using iPrint.Common;

namespace iPrintManage.View
{
    /// <summary>
    /// Interaction logic for WinDriverView.xaml
    /// </summary>
    public partial class WinDriverView : UserControl
    {
        public WinDriverView()
        {
            // Must run before any code uses elements named in the markup.
            InitializeComponent();
        }
    }
}
