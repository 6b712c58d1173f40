/*
 * Code-behind that does nothing but build the control's XAML-defined content when it is
 * constructed.
 */
using iPrintManage.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace iPrintManage.View
{
    public partial class ConfirmDialogView : UserControl
    {
        public ConfirmDialogView()
        {
            InitializeComponent();
        }
    }
} 
