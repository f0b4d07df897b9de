using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections;
using Pritebex.Toolkit.Controls;


namespace Pritebex.Toolkit.Behaviors
{
    /// <summary>
    /// List view item drag drop manager.
    /// </summary>
    public class ListViewDragDropManager
    {
        #region Fields
        /// <summary>
        /// Weak so the manager does not keep the list view alive; TargetObject returns null once it
        /// has been collected.
        /// </summary>
        private WeakReference _target;
        /// <summary>
        /// Mouse-down point in list view coordinates; null means there is no pending press that
        /// could start a drag.
        /// </summary>
        private Point? _ptMouseDown = null;
        private Point? _ptDragStart = null;
        private RectangleAdorner _dragAdorner;
        /// <summary>
        /// Index of the selected item at the time of the last mouse move; the drop uses it as the
        /// source index.
        /// </summary>
        private int _selectedItemIndex = -1;
        private int _dragOverItemIndex = -1;
        private Double _adornerOpacity = 0.7;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ListViewDragDropManager"/> class.
        /// </summary>
        /// <param name="listView">The <see cref="ListView"/> whose items shall be drag and drop capable.</param>
        public ListViewDragDropManager(ListView listView)
        {
            if (listView == null) {
                throw new ArgumentNullException("listView");
            }

            _target = new WeakReference(listView);
            // Without AllowDrop the list view raises none of the drag events subscribed below.
            listView.AllowDrop = true;
            listView.PreviewMouseLeftButtonDown += ListView_PreviewMouseLeftButtonDown;
            listView.PreviewMouseMove += ListView_PreviewMouseMove;
            listView.DragEnter += ListView_DragEnter;
            listView.DragOver += ListView_DragOver;
            listView.DragLeave += ListView_DragLeave;
            listView.Drop += ListView_Drop;
        } 
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the associated list view.
        /// </summary>
        public ListView TargetObject
        {
            get { return _target.Target as ListView; }
        }

        /// <summary>
        /// Gets or sets the opacity of the adorner the dragged item is drawn in.
        /// </summary>
        public Double AdornerOpacity
        {
            get { return _adornerOpacity; }
            set { _adornerOpacity = value; }
        }
        #endregion Properties

        #region Event Handling
        /// <summary>
        /// Invoked when the left mouse button was pressed upon the <see cref="ListView"/>.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void ListView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var listView = (ListView)sender;
            _ptMouseDown = UIHelper.GetMousePosition(listView);
        }

        /// <summary>
        /// Invoked when the mouse was moved over the <see cref="ListView"/>.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void ListView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Releasing the button cancels a pending drag, so a later move cannot start one from
            // an old press.
            if (e.LeftButton != MouseButtonState.Pressed) {
                _ptMouseDown = null;
                return;
            }

            if (!_ptMouseDown.HasValue || !_ptMouseDown.HasValue) {
                return;
            }
            // Presses on text boxes and thumbs, such as column resize grips, keep their own mouse
            // handling and never start a drag.
            if (e.OriginalSource is TextBox) {
                return;
            }
            if (e.OriginalSource is System.Windows.Controls.Primitives.Thumb) {
                return;
            }

            var listView = (ListView)sender;
            // Do not allow the item to be dragged unless it's the selected one.
            int selectedIndex = listView.SelectedIndex;
            if (selectedIndex != _selectedItemIndex) {
                _selectedItemIndex = listView.SelectedIndex;
            }
            // Only the selected item can be dragged; with no selection nothing starts.
            if (listView.SelectedItem == null) {
                return;
            }
            ListViewItem itemUnderDrag = listView.GetItemOfIndex(selectedIndex);
            if (itemUnderDrag == null) {
                return;
            }

            Point ptCurrMouse = UIHelper.GetMousePosition(listView);
            Vector ptDiff = ptCurrMouse - _ptMouseDown.Value;
            // A drag starts once the squared distance from the press is at least 1, i.e. a move of
            // at least 1 unit; e.g. (0.5,0.5) has 0.5 and is ignored, (1,1) and (3,0) start.
            if (ptDiff.LengthSquared < 1.0) {
                return;
            }

            // Initialize the drag that's the item under the mouse cursor.
            _ptDragStart = ptCurrMouse;
            RectangleAdorner adorner = listView.GetAdornerWithItem(itemUnderDrag, _adornerOpacity);

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(listView);
            layer.Add(adorner);
            _dragAdorner = adorner;
            // The adorner starts hidden and is shown by DragEnter, so it appears only while the
            // drag is over the list.
            _dragAdorner.Visibility = Visibility.Collapsed;

            DragDropItem.SetIsBeingDragged(itemUnderDrag, true);
            DragDropEffects allowedEffects = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link;
            // DoDragDrop blocks until the drop or cancel, so the cleanup below runs only after the
            // drag operation has finished.
            if (DragDrop.DoDragDrop(listView, itemUnderDrag, allowedEffects) != DragDropEffects.None) {
                // The data was dropped so select it in the list it was originally dragged from.
                listView.SelectedItem = listView.ItemContainerGenerator.ItemFromContainer(itemUnderDrag);
            }
            DragDropItem.SetIsBeingDragged(itemUnderDrag, false);

            layer.Remove(adorner);
            _ptDragStart = null;
            _dragAdorner = null;
        }

        /// <summary>
        /// Invoked when the mouse enters the <see cref="ListView"/>.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void ListView_DragEnter(object sender, DragEventArgs e)
        {
            // Shown only for a drag this manager started; drags from elsewhere have no adorner.
            if (_dragAdorner != null && _dragAdorner.Visibility != Visibility.Visible) {
                UpdateDragAdorner();
                _dragAdorner.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Invoked when the mouse is dragged over the <see cref="ListView"/>.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void ListView_DragOver(object sender, DragEventArgs e)
        {
            ListView listView = (ListView)sender;
            int hoverIndex = listView.GetItemIndexUnderCursor();
            // Hovering over the source item offers no effect, since dropping an item onto its own
            // position does nothing.
            if (hoverIndex == _selectedItemIndex) {
                e.Effects = DragDropEffects.None;
            }
            else {
                e.Effects = DragDropEffects.Move;
            }
            DragOverItemIndex = hoverIndex;
            UpdateDragAdorner();
        }

        /// <summary>
        /// Gets the index of the item the dragged item is currently over.
        /// </summary>
        public int DragOverItemIndex
        {
            get
            {
                return _dragOverItemIndex;
            }
            private set
            {
                // Clears the flag on the previous item before setting it on the new one, so at
                // most one item is marked; -1 marks none.
                if (_dragOverItemIndex != value) {
                    ListView listView = TargetObject;
                    // old
                    ListViewItem oldItem = listView.GetItemOfIndex(_dragOverItemIndex);
                    if (oldItem != null) {
                        DragDropItem.SetIsUnderDragCursor(oldItem, false);
                    }

                    _dragOverItemIndex = value;

                    // new
                    ListViewItem newItem = listView.GetItemOfIndex(_dragOverItemIndex);
                    if (newItem != null) {
                        DragDropItem.SetIsUnderDragCursor(newItem, true);
                    }
                }
            }
        }

        /// <summary>
        /// Invoked when the mouse leaves the <see cref="ListView"/>.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void ListView_DragLeave(object sender, DragEventArgs e)
        {
            var listView = (UIElement)sender;
            // DragLeave also fires when moving between child elements, so the state resets only
            // once the mouse is truly outside the list view.
            if (!UIHelper.GetIsMouseOver(listView)) {
                if (_dragAdorner != null) {
                    _dragAdorner.Visibility = Visibility.Collapsed;
                }
                DragOverItemIndex = -1;
            }
        }

        /// <summary>
        /// Invoked when the item is dropped on the new position.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void ListView_Drop(object sender, DragEventArgs e)
        {
            var listView = (ListView)sender;

            // Both effects and the hover mark are reset before any early return, so every drop
            // clears the highlight.
            e.Effects = DragDropEffects.None;
            DragOverItemIndex = -1;

            var command = DragDropBehavior.GetCommand(listView);
            if (command == null) {
                return;
            }

            if (!e.Data.GetDataPresent(typeof(ListViewItem))) {
                return;
            }
            var item = e.Data.GetData(typeof(ListViewItem)) as ListViewItem;
            if (item == null) {
                return;
            }

            // Calculate the position in the list control this item is to be dragged.
            int fromIndex = _selectedItemIndex;
            int toIndex = listView.GetItemIndexUnderCursor();
            // A drop onto the same position, or where either index is unknown, runs no command.
            if (fromIndex == toIndex || fromIndex < 0 || toIndex < 0) {
                return;
            }
            IList items = listView.ItemsSource as IList;
            // Data is null when ItemsSource is not an IList or is too short; the command still
            // receives the indices.
            Object data = (items != null && items.Count > fromIndex) ? items[fromIndex] : null;

            var dragDropParams = new DragDropParameters(data, fromIndex, toIndex);
            if (command.CanExecute(dragDropParams)) {
                command.Execute(dragDropParams);
            }
        }
        #endregion Event Handling

        #region Methods

        /// <summary>
        /// Updates the position of the drag adorner.
        /// </summary>
        private void UpdateDragAdorner()
        {
            if (_dragAdorner == null || !_ptDragStart.HasValue) {
                return;
            }

            // Update the adorner position with the movement of the mouse cursor.
            ListView listView = TargetObject;
            Point cursorPos = UIHelper.GetMousePosition(listView);
            // Horizontal offset is relative to the drag start, while vertical is relative to the
            // item's top, so the copy follows the cursor from where it was grabbed.
            Double offsetH = cursorPos.X - _ptDragStart.Value.X;

            ListViewItem selectedItem = listView.GetItemOfIndex(_selectedItemIndex);
            if (selectedItem == null) {
                return;
            }
            Point selectedItemPos = selectedItem.TranslatePoint(new Point(0.0, 0.0), listView);
            Double actualV = selectedItemPos.Y + cursorPos.Y - _ptDragStart.Value.Y;
            _dragAdorner.SetOffsets(offsetH, actualV);
        }

        #endregion Methods
    }

    /// <summary>
    /// Provides some useful extension methods for a <see cref="ListView"/>
    /// </summary>
    internal static class ListViewDragDropExtensions
    {
        /// <summary>
        /// Returns the index of the item the mouse cursor is currently over it. 
        /// </summary>
        /// <param name="listView">The <see cref="ListView"/> to use.</param>
        /// <returns>The index of the item or -1 if either the cursor is not over any item or the cursor is not even above the list view.</returns>
        public static int GetItemIndexUnderCursor(this ListView listView)
        {
            if (listView == null) {
                throw new ArgumentNullException("listView");
            }

            var itemIndex = -1;
            ItemCollection items = listView.Items;
            // Linear scan, stopping at the first item under the mouse; items without a generated
            // container do not match.
            for (int i = 0; i < items.Count; i++) {
                ListViewItem item = listView.GetItemOfIndex(i);
                if (UIHelper.GetIsMouseOver(item)) {
                    itemIndex = i;
                    break;
                }
            }

            return itemIndex;
        }

        /// <summary>
        /// Returns the <see cref="ListViewItem"/> at the position denoted by the supplied index.
        /// </summary>
        /// <param name="listView">The <see cref="ListView"/> to use.</param>
        /// <param name="index">The index of the wanted list view item.</param>
        /// <returns>The list view item or null.</returns>
        public static ListViewItem GetItemOfIndex(this ListView listView, int index)
        {
            if (listView == null) {
                throw new ArgumentNullException("listView");
            }

            if (index < 0 || index >= listView.Items.Count) {
                return null;
            }

            // Before the containers are generated no item can be found, so null is returned rather
            // than a partial result.
            if (listView.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated) {
                return null;
            }

            return listView.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
        }

        /// <summary>
        /// Gets a rectangle <see cref="Adorner"/> to visualize the item as it follows the mouse cursor.
        /// </summary>
        /// <param name="listView">The <see cref="ListView"/> to use.</param>
        /// <param name="item">The item to use as a draggable item.</param>
        /// <param name="opacity">Sets the opacity of the adorner to show the item while being dragged.</param>
        /// <returns>The draggable item adorner.</returns>
        public static RectangleAdorner GetAdornerWithItem(this ListView listView, ListViewItem item, Double opacity)
        {
            // Create an visual brush to paint the draggable item
            var brush = new VisualBrush(item);
            // Create the draggable item Rectangle that will follow the mouse cursor during drag-drop
            var adorner = new RectangleAdorner(listView, item.RenderSize, brush) { Opacity = opacity };

            return adorner;
        }
    }
}
