/*
 * Code-behind that only loads the control's XAML-defined content; it adds no handlers or state.
 */
using iPrintManage.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace iPrintManage.View
{
    public partial class iPrintManageMasterPageView : UserControl
    {
        public iPrintManageMasterPageView()
        {
            InitializeComponent();
        }
    }
} 
