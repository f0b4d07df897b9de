using System;

namespace Pritebex.Toolkit.Behaviors
{
    /// <summary>
    /// Event data for the association drag drop event.
    /// </summary>
    public class DragDropParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DragDropParameters"/> class.
        /// </summary>
        /// <param name="data">The data to reposition.</param>
        /// <param name="oldIndex">The old position of the data item.</param>
        /// <param name="newIndex">The new position of the data item.</param>
        internal DragDropParameters(Object data, Int32 oldIndex, Int32 newIndex)
        {
            // Indices refer to the item list at drop time; Data may be null when the items source
            // is not an IList.
            Data = data;
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        /// <summary>
        /// Gets the old index, the draggable item was before drag started.
        /// </summary>
        public Int32 OldIndex { get; private set; }
        /// <summary>
        /// Gets the new index, the draggable item is at the moment.
        /// </summary>
        public Int32 NewIndex { get; private set; }
        /// <summary>
        /// Gets the draggable item.
        /// </summary>
        public Object Data { get; private set; }
    }
}
