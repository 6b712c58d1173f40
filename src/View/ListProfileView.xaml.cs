/*
 * Builds the control and ties a header checkbox to the profiles grid, so checking it selects every
 * row and unchecking it clears the whole selection.
 */
using iPrintManage.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace iPrintManage.View
{
    public partial class ListProfileView : UserControl
    {

        public ListProfileView()
        {
            InitializeComponent();
        }

        private void headerSelectCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            dtgProfiles.SelectAll();
        }

        private void headerSelectCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            dtgProfiles.UnselectAll();
        }
    }
} 
