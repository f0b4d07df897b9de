using System.Windows;


namespace Pritebex.Toolkit.Behaviors
{
    /// <summary>
    /// Provides attached dependency properties for an item in a list that is drag and drop capable.
    /// </summary>
    public static class DragDropItem
    {
        public static readonly DependencyProperty IsBeingDraggedProperty =
            DependencyProperty.RegisterAttached("IsBeingDragged", typeof(bool), typeof(DragDropItem), new PropertyMetadata(false));

        /// <summary>
        /// Set only by the drag manager for the item currently under the cursor, so item styles can
        /// trigger on it.
        /// </summary>
        public static readonly DependencyProperty IsUnderDragCursorProperty =
            DependencyProperty.RegisterAttached("IsUnderDragCursor", typeof(bool), typeof(DragDropItem), new PropertyMetadata(false));

        #region IsDragging Property
        /// <summary>
        /// Returns a value indicating whether the element the property is attached to is currently being dragged.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> the dependency property is requested from.</param>
        public static bool GetIsBeingDragged(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsBeingDraggedProperty);
        }

        /// <summary>
        /// Sets a value indicating whether the element the property is attached to is currently being dragged.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> to set the dependency property to.</param>
        /// <param name="value">The new dependency property value.</param>
        public static void SetIsBeingDragged(DependencyObject obj, bool value)
        {
            obj.SetValue(IsBeingDraggedProperty, value);
        }
        #endregion IsDragging Property

        #region IsUnderDragCursor Property
        /// <summary>
        /// Returns a value indicating whether the element the property is attached to is currently under the drag cursor.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> the dependency property is requested from.</param>
        public static bool GetIsUnderDragCursor(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsUnderDragCursorProperty);
        }

        /// <summary>
        /// Sets a value indicating whether the element the property is attached to is currently under the drag cursor.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> to set the dependency property to.</param>
        /// <param name="value">The new dependency property value.</param>
        public static void SetIsUnderDragCursor(DependencyObject obj, bool value)
        {
            obj.SetValue(IsUnderDragCursorProperty, value);
        }
        #endregion IsUnderDragCursor Property
    }
}
