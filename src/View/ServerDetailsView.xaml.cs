/*
 * Code-behind whose only work is building the control's XAML content when it is created.
 */
using System.Windows;
using System.Windows.Controls;
using iPrintManage.ViewModel;

namespace iPrintManage.View
{
    public partial class ServerDetailsView : UserControl
    {
        public ServerDetailsView()
        {
            InitializeComponent();
        }

    }
} 
