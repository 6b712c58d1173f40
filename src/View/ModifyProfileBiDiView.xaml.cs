/*
 * Code-behind that only loads this control's XAML-defined content; it holds no other logic or
 * state.
 */
using iPrintManage.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace iPrintManage.View
{
    public partial class ModifyProfileBiDiView : UserControl
    {
        public ModifyProfileBiDiView()
        {
            InitializeComponent();
        }
    }
} 
