/*
 * Derives from ProgressStatusWindow rather than UserControl and, when constructed, only loads its
 * XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using iPrint.Common.MVVM;


namespace iPrintManage.View
{
    /// <summary>
    /// Interaction logic for ProgressDialogView.xaml
    /// </summary>
    public partial class ProgressDialogView : ProgressStatusWindow
    {
        public ProgressDialogView()
        {
            InitializeComponent();
        }
    }
}
