/*
 * Its constructor only loads the XAML content; no other logic is in this code-behind.
 */
using iPrintManage.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace iPrintManage.View
{
    public partial class DriverUploadView : UserControl
    {
        public DriverUploadView()
        {
            InitializeComponent();
        }
    }
} 
