namespace Pritebex.Toolkit.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// An UniformGrid with automatic Wrapping of children. Not Virtualized.
    /// </summary>
    /// <IsPublic>True</IsPublic>
    /// <IsPartial>False</IsPartial>
    /// <ExternalDependencies></ExternalDependencies>
    /// <Platforms>Desktop</Platforms>
    /// <Adopted>Yes</Adopted>
    /// <ReviewedVersion>1.0.0.0</ReviewedVersion>
    /// <ReviewedDate>2008-01-28</ReviewedDate>
    public class AutoWrapPanel : Panel
    {
        /// <summary>
        /// Dependency property registration for <see cref="AutoWrapPanel.Orientation"/> property.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
                "Orientation",
                typeof(Orientation),
                typeof(AutoWrapPanel),
                new PropertyMetadata(
                    Orientation.Horizontal,
                    new PropertyChangedCallback(OnOrientationChanged)));

        /// <summary>
        /// Dependency property registration for <see cref="AutoWrapPanel.Stride"/> property.
        /// </summary>
        public static readonly DependencyProperty StrideProperty = DependencyProperty.Register(
                "Stride",
                typeof(int),
                typeof(AutoWrapPanel),
                new PropertyMetadata(
                    2,
                    new PropertyChangedCallback(OnStrideChanged)));

        /// <summary>
        /// The size of the children.
        /// </summary>
        private Size calculatedItemSize = new Size();

        /// <summary>
        /// Gets or sets the orientation in which child elements are arranged.
        /// </summary>
        /// <value>The orientation.</value>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the stride.
        /// </summary>
        /// <value>The stride.</value>
        public int Stride
        {
            get { return (int)GetValue(StrideProperty); }
            set { SetValue(StrideProperty, value); }
        }

        /// <summary>
        /// Called when [orientation changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnOrientationChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((FrameworkElement)sender).InvalidateMeasure();
        }

        /// <summary>
        /// Called when [stride changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnStrideChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((FrameworkElement)sender).InvalidateMeasure();
        }

        /// <summary>
        /// When overridden in a derived class, positions child elements and determines a size for a <see cref="T:System.Windows.FrameworkElement"/> derived class.
        /// </summary>
        /// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
        protected override Size ArrangeOverride(Size finalSize)
        {
            UIElementCollection children = this.InternalChildren;
            int count = children.Count;

            // With no children, the panel simply takes the full final size.
            if (count == 0)
            {
                return finalSize;
            }

            if (this.Orientation == Orientation.Horizontal)
            {
                // A Stride of 0 divides by zero here and in the index math below. An integer 0
                // divisor throws DivideByZeroException, so Stride must be at least 1.
                double childWidth = finalSize.Width / this.Stride;
                // Row height comes from MeasureOverride, so arrange depends on measure having run
                // first, which the WPF layout order ensures.
                double childHeight = this.calculatedItemSize.Height;

                for (int i = 0; i < children.Count; i++)
                {
                    // Children fill rows left to right. For example, with Stride 3, child 4 goes
                    // to column 1 of row 1.
                    double x = (i % this.Stride) * childWidth;
                    double y = (i / this.Stride) * childHeight;

                    children[i].Arrange(new Rect(x, y, childWidth, childHeight));
                }
            }
            else
            {
                double childWidth = this.calculatedItemSize.Width;
                double childHeight = finalSize.Height / this.Stride;

                for (int i = 0; i < children.Count; i++)
                {
                    // In vertical mode the roles are swapped: children fill columns top to bottom,
                    // Stride items per column.
                    double x = (i / this.Stride) * childWidth;
                    double y = (i % this.Stride) * childHeight;

                    children[i].Arrange(new Rect(x, y, childWidth, childHeight));
                }
            }

            return finalSize;
        }

        /// <summary>
        /// Measures the child elements of a <see cref="T:System.Windows.Controls.Panel"/> in anticipation of arranging them during the <see cref="M:System.Windows.Controls.Panel.ArrangeOverride(System.Windows.Size)"/> pass.
        /// </summary>
        /// <param name="availableSize">The size that this element can give to child elements. Infinity can be specified as a value to indicate that the element will size to whatever content is available.</param>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size result = new Size();
            double childMaxWidth = 0;
            double childMaxHeight = 0;

            foreach (UIElement child in this.InternalChildren)
            {
                // Each child gets the whole available size, and the largest width and height found
                // become the uniform cell size for every child.
                child.Measure(availableSize);
                Size desired = child.DesiredSize;

                childMaxWidth = Math.Max(childMaxWidth, desired.Width);
                childMaxHeight = Math.Max(childMaxHeight, desired.Height);
            }

            if (this.Orientation == Orientation.Horizontal)
            {
                // Width is capped at the available width. An infinite width leaves the width at
                // childMaxWidth times Stride.
                result.Width = Math.Min(childMaxWidth * this.Stride, availableSize.Width);
                // The row count rounds up. For example, 5 children with Stride 2 give 3 rows.
                result.Height = ((this.InternalChildren.Count + this.Stride - 1) / this.Stride) * childMaxHeight;
            }
            else
            {
                result.Height = Math.Min(childMaxHeight * this.Stride, availableSize.Height);
                result.Width = ((this.InternalChildren.Count + this.Stride - 1) / this.Stride) * childMaxWidth;
            }

            this.calculatedItemSize.Width = childMaxWidth;
            this.calculatedItemSize.Height = childMaxHeight;

            return result;
        }
    }
}
