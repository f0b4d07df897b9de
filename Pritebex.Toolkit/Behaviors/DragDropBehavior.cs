using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Pritebex.Toolkit.Behaviors
{
    /// <summary>
    /// Provides attached dependency properties for a <see cref="ListView"/>.
    /// </summary>
    public static class DragDropBehavior
    {
        #region ReorderCommand Property
        /// <summary>
        /// The Command dependency property id.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(DragDropBehavior), new PropertyMetadata(null, OnCommandChanged));

        /// <summary>
        /// The ListViewDragDropManager dependency property id.
        /// </summary>
        private static readonly DependencyProperty ListViewDragDropManagerProperty =
            DependencyProperty.RegisterAttached("ListViewDragDropManager", typeof(ListViewDragDropManager), typeof(DragDropBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Gets the value of the Command dependency property.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> the dependency property is requested from.</param>
        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        /// <summary>
        /// Sets the value of the Command dependency property.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> to set the dependency property to.</param>
        /// <param name="value">The new dependency property value.</param>
        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Gets the value of the ListViewDragDropManager dependency property.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> the dependency property is requested from.</param>
        private static ListViewDragDropManager GetListViewDragDropManager(DependencyObject obj)
        {
            return (ListViewDragDropManager)obj.GetValue(ListViewDragDropManagerProperty);
        }

        /// <summary>
        /// Sets the value of the ListViewDragDropManager dependency property.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> to set the dependency property to.</param>
        /// <param name="value">The new dependency property value.</param>
        private static void SetListViewDragDropManager(DependencyObject obj, ListViewDragDropManager value)
        {
            obj.SetValue(ListViewDragDropManagerProperty, value);
        }

        /// <summary>
        /// Invoked when the value of the dependency property <see cref="CommandProperty"/> changed.
        /// </summary>
        /// <param name="d">The element the property is attached to.</param>
        /// <param name="e">The event data.</param>
        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The manager is created only for a ListView and only when a non-null command is set;
            // clearing the command leaves it attached, and the drop handler then ignores drops.
            var listView = d as ListView;
            if (listView != null && e.NewValue != null) {
                GetOrCreateListViewDragDropManager(listView);
            }
        }

        /// <summary>
        /// Returns the list view's <see cref="ListViewDragDropManager"/> if it is already connected or else it returns a new instance.
        /// </summary>
        /// <param name="listView">The <see cref="ListView"/> to.</param>
        private static ListViewDragDropManager GetOrCreateListViewDragDropManager(ListView listView)
        {
            ListViewDragDropManager manager = GetListViewDragDropManager(listView);
            if (manager == null) {
                manager = new ListViewDragDropManager(listView);
                SetListViewDragDropManager(listView, manager);
            }

            return manager;
        }
        #endregion ReorderCommand Property
    }
}
