/*
 * Moves keyboard focus to the first focusable element once the control has loaded. Whenever the
 * server field is loaded or gains focus, focus is redirected to the text box inside its template,
 * with the text selected so typing replaces it. Each password change is copied to the view model.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace iPrintManage.View
{
    /// <summary>
    /// Interaction logic for WelcomePageView.xaml
    /// </summary>
    public partial class WelcomePageView : UserControl
    {
        public WelcomePageView()
        {
            InitializeComponent();

            // Focus is moved on Loaded because the visual tree has nothing to traverse before the
            // control is loaded.
            this.Loaded += (sender, e) =>
            {
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            };
        }

        private void wtbServer_Loaded(object sender, RoutedEventArgs e)
        {
            // ApplyTemplate builds the template's parts so FindName can find the inner box. If the
            // template has no part with this name, nothing is focused.
            wtbServer.ApplyTemplate();

            TextBox textBox = wtbServer.Template.FindName("PART_WaterMarkedTextBox", wtbServer) as TextBox;

            if (textBox != null)
            {
                textBox.Focus();
                textBox.SelectAll();
            }
        }

        private void wtbServer_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // This is the same lookup as on load, so focus that reaches the outer control from
            // tabbing or clicking also ends up in the inner box with its text selected.
            wtbServer.ApplyTemplate();

            TextBox textBox = wtbServer.Template.FindName("PART_WaterMarkedTextBox", wtbServer) as TextBox;

            if (textBox != null)
            {
                textBox.Focus();
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// A PasswordBox cannot be bound, so each change is handed to the view model.
        /// </summary>
        private void tbxPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((iPrintManage.ViewModel.WelcomePageViewModel)DataContext).Password = tbxPassword.Password;
        }
    }
}
