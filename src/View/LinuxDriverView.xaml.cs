/*
 * Code-behind that only builds the control's XAML-defined content during construction.
 */
using System.Windows;
using System.Windows.Controls;
using iPrintManage.ViewModel;

namespace iPrintManage.View
{
    public partial class LinuxDriverView : UserControl
    {
        public LinuxDriverView()
        {
            InitializeComponent();
        }
    }
} 
