/*
 * Code-behind whose constructor only loads the control's XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using iPrintManage.ViewModel;

namespace iPrintManage.View
{
    public partial class MacDriverView : UserControl
    {
        public MacDriverView()
        {
            InitializeComponent();
        }
    }
} 
