/*
 * Code-behind whose only work is loading the control's markup-defined content in its constructor.
 */
using iPrintManage.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace iPrintManage.View
{
    public partial class DriverProfileView : UserControl
    {
        public DriverProfileView()
        {
            InitializeComponent();
        }
    }
} 
