/*
 * Two attached properties work as a pair on a multi-select list: binding SelectedItems hooks the
 * list's SelectionChanged event, and SelectionChangedCommand is read only inside that handler, so
 * the command never runs unless SelectedItems is also set. Syncing goes one way, from the control
 * to the bound list, so adding to the bound list selects nothing.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace iPrintManage.Common
{
    /// <summary>
    /// Keeps a view model's collection in step with the selection of a multi-select ListBox or
    /// DataGrid, then runs the list's SelectionChangedCommand.
    /// </summary>
    public static class MultiSelection
    {
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.RegisterAttached(
            "SelectedItems", typeof(IList), typeof(MultiSelection), new PropertyMetadata(null, OnSelectedItemsChanged));

        public static readonly DependencyProperty SelectionChangedCommandProperty = DependencyProperty.RegisterAttached(
            "SelectionChangedCommand", typeof(ICommand), typeof(MultiSelection));

        public static IList GetSelectedItems(DependencyObject element)
        {
            return (IList)element.GetValue(SelectedItemsProperty);
        }

        public static void SetSelectedItems(DependencyObject element, IList value)
        {
            element.SetValue(SelectedItemsProperty, value);
        }

        public static ICommand GetSelectionChangedCommand(DependencyObject element)
        {
            return (ICommand)element.GetValue(SelectionChangedCommandProperty);
        }

        public static void SetSelectionChangedCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(SelectionChangedCommandProperty, value);
        }

        private static void OnSelectedItemsChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            Selector selector = (Selector)element;
            // Unhooking first keeps a single subscription when the bound list is replaced, so one
            // selection change copies the items and runs the command once.
            selector.SelectionChanged -= Selector_SelectionChanged;
            selector.SelectionChanged += Selector_SelectionChanged;
        }

        private static void Selector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A nested list's change bubbles up here too; only the list's own change counts.
            if (e.OriginalSource != sender)
            {
                return;
            }
            Selector selector = (Selector)sender;
            // ListBox and MultiSelector (the base of DataGrid) each hold their own SelectedItems,
            // and any other Selector fails the cast.
            IList selectedItems = selector is ListBox listBox ? listBox.SelectedItems : ((MultiSelector)selector).SelectedItems;
            IList target = GetSelectedItems(selector);
            // Clearing and refilling, rather than applying the added and removed items, leaves an
            // exact copy: select A, then B, then deselect A, and the list holds just B.
            target.Clear();
            foreach (object item in selectedItems)
            {
                target.Add(item);
            }
            // Runs after the copy, so the command sees the new selection; it gets null as its
            // parameter and CanExecute is not checked first.
            GetSelectionChangedCommand(selector)?.Execute(null);
        }
    }
}
