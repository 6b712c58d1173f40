/*
 * Builds the control's XAML content and lets the user move the hosting window by dragging its top
 * bar grid.
 */
using iPrintManage.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace iPrintManage.View
{
    public partial class CopyProfileView : UserControl
    {
        public CopyProfileView()
        {
            InitializeComponent();
        }

        private void TopBar_Grid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Window w = Window.GetWindow(this);
            // DragMove only works while the left mouse button is down, which this handler's event
            // guarantees.
            w.DragMove();

        }
    }
} 
