using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Pritebex.Toolkit.Behaviors
{
    /// <summary>
    /// Provides dependency properties for various behaviors in a <see cref="ScrollViewer"/> element.
    /// </summary>
    public static class ScrollViewerBehavior
    {
        #region AutoHorizontalScroll Property
        /// <summary>
        /// The AutoHorizontalScroll dependency property id.
        /// </summary>
        public static readonly DependencyProperty AutoHorizontalScrollProperty =
            DependencyProperty.RegisterAttached("AutoHorizontalScroll", typeof(bool), typeof(ScrollViewerBehavior),
                new FrameworkPropertyMetadata(false, OnAutoHorizontalScroll));

        /// <summary>
        /// Returns the value of the AutoHorizontalScroll dependency property.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> the dependency property is requested from.</param>
        public static Boolean GetAutoHorizontalScroll(DependencyObject obj)
        {
            return (Boolean)obj.GetValue(AutoHorizontalScrollProperty);
        }

        /// <summary>
        /// Sets the value of the AutoHorizontalScroll dependency property.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> to set the dependency property to.</param>
        /// <param name="value">The new dependency property value.</param>
        public static void SetAutoHorizontalScroll(DependencyObject obj, Boolean value)
        {
            obj.SetValue(AutoHorizontalScrollProperty, value);
        }

        /// <summary>
        /// Invoked when the value of the AutoHorizontalScroll dependency property changed.
        /// </summary>
        /// <param name="d">The element the property is attached to.</param>
        /// <param name="e">The event data.</param>
        private static void OnAutoHorizontalScroll(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a ScrollViewer gets the behavior; on any other element setting the property has
            // no effect.
            var viewer = d as ScrollViewer;
            if (viewer != null) {
                // Setting true again while a behavior is already stored reuses it, so handlers are
                // never subscribed twice.
                if ((Boolean)e.NewValue) {
                    GetOrCreateAutoHorizontalScrollBehavior(viewer);
                    return;
                }
                // On false the behavior unsubscribes, shows no scroll bar, returns the offset to
                // zero and is dropped from the element.
                AutoHorizontalScrollBehavior behavior = GetAutoHorizontalScrollBehavior(viewer);
                if (behavior != null) {
                    behavior.Disable();
                    SetAutoHorizontalScrollBehavior(viewer, null);
                }
            }
        }
        #endregion AutoHorizontalScroll Property

        #region AutoHorizontalScrollBehavior Property (private)
        /// <summary>
        /// The AutoHorizontalScrollBehavior dependency property id.
        /// </summary>
        private static readonly DependencyProperty AutoHorizontalScrollBehaviorProperty =
            DependencyProperty.RegisterAttached("AutoHorizontalScrollBehavior", typeof(AutoHorizontalScrollBehavior), typeof(ScrollViewerBehavior),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets the value of the AutoHorizontalScrollBehavior dependency property.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> the dependency property is requested from.</param>
        private static AutoHorizontalScrollBehavior GetAutoHorizontalScrollBehavior(DependencyObject obj)
        {
            return (AutoHorizontalScrollBehavior)obj.GetValue(AutoHorizontalScrollBehaviorProperty);
        }

        /// <summary>
        /// Sets the value of the AutoHorizontalScrollBehavior dependency property.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> to set the dependency property to.</param>
        /// <param name="value">The new dependency property value.</param>
        private static void SetAutoHorizontalScrollBehavior(DependencyObject obj, AutoHorizontalScrollBehavior value)
        {
            obj.SetValue(AutoHorizontalScrollBehaviorProperty, value);
        }
        #endregion AutoHorizontalScrollBehavior Property (private)

        /// <summary>
        /// Returns an AutoHorizontalScrollBehavior if it is already connected or else it attaches a new behavior.
        /// </summary>
        /// <param name="viewer">The <see cref="ScrollViewer"/> to.</param>
        private static AutoHorizontalScrollBehavior GetOrCreateAutoHorizontalScrollBehavior(ScrollViewer viewer)
        {
            // The behavior instance lives in a private attached property, so each viewer holds at
            // most one and it can be found again to disable it.
            AutoHorizontalScrollBehavior behavior = GetAutoHorizontalScrollBehavior(viewer);
            if (behavior == null) {
                behavior = new AutoHorizontalScrollBehavior(viewer);
                SetAutoHorizontalScrollBehavior(viewer, behavior);
            }

            return behavior;
        }


        #region Behavior Implementations

        #region AutoHorizontalScroll Behavior
        /// <summary>
        /// Automatically scrolls the <see cref="ScrollViewer"/> horizontally.
        /// </summary>
        internal class AutoHorizontalScrollBehavior
        {
            #region Fields
            /// <summary>
            /// Tick interval in milliseconds; with a step of one unit per tick the content moves
            /// about 20 units per second.
            /// </summary>
            private const UInt32 SCROLL_TIMER_INTERVAL = 50;

            /// <summary>
            /// Held weakly so the behavior itself does not keep the viewer alive.
            /// </summary>
            private WeakReference _target;
            private DispatcherTimer _timer;
            /// <summary>
            /// Signed step per tick; the sign gives the direction and flips at each end.
            /// </summary>
            private Double _step = 1.0;
            #endregion Fields

            #region Constructors
            /// <summary>
            /// Initializes a new instance of the <see cref="AutoHorizontalScrollBehavior"/> class.
            /// </summary>
            /// <param name="viewer">The <see cref="ScrollViewer"/> that shall be horizontally auto-scrolled.</param>
            public AutoHorizontalScrollBehavior(ScrollViewer viewer)
            {
                if (viewer == null) {
                    throw new ArgumentNullException("viewer");
                }

                _target = new WeakReference(viewer);
                // The horizontal bar is hidden rather than disabled so the viewer still measures
                // an extent wider than the viewport and can be scrolled by code.
                viewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                viewer.ScrollChanged += ScrollViewer_ScrollChanged;
                viewer.IsEnabledChanged += ScrollViewer_ScrollDependencyPropertyChanged;
                viewer.IsVisibleChanged += ScrollViewer_ScrollDependencyPropertyChanged;
                viewer.MouseEnter += ScrollViewer_MouseEnterLeave;
                viewer.MouseLeave += ScrollViewer_MouseEnterLeave; 
            }
            #endregion Constructors

            #region Methods
            /// <summary>
            /// Disables the current behavior.
            /// </summary>
            public void Disable()
            {
                // The timer is created lazily and stays null until the first time scrolling
                // starts.
                if (_timer != null) {
                    _timer.Tick -= Timer_Tick;
                    _timer.Stop();
                }
                // Target is assumed to be alive here; if the viewer had been collected this
                // dereference would throw.
                ScrollViewer viewer = Target;
                viewer.ScrollChanged -= ScrollViewer_ScrollChanged;
                viewer.IsEnabledChanged -= ScrollViewer_ScrollDependencyPropertyChanged;
                viewer.IsVisibleChanged -= ScrollViewer_ScrollDependencyPropertyChanged;
                viewer.MouseEnter -= ScrollViewer_MouseEnterLeave;
                viewer.MouseLeave -= ScrollViewer_MouseEnterLeave;
                viewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                viewer.ScrollToHorizontalOffset(0.0);
            }

            /// <summary>
            /// Resets the auto scroll behavior.
            /// </summary>
            private void ResetAutoScroll()
            {
                ScrollViewer viewer = Target;
                // A viewer that ignores hit testing never reports the mouse over it, so it is
                // treated as always hovered and scrolls without the mouse.
                Boolean isMouseOver = !viewer.IsHitTestVisible || viewer.IsMouseOver;

                // Scrolling runs only when every condition holds, including content wider than the
                // viewport; e.g. extent 300 and viewport 200 give 100 units of travel.
                if (viewer.IsVisible && viewer.IsEnabled && isMouseOver && viewer.ExtentWidth > viewer.ViewportWidth) {
                    if (_timer == null) {
                        // ApplicationIdle priority lets ticks wait until input and rendering work
                        // is done.
                        _timer = new DispatcherTimer(DispatcherPriority.ApplicationIdle);
                        _timer.Interval = TimeSpan.FromMilliseconds(SCROLL_TIMER_INTERVAL);
                        _timer.Tick += Timer_Tick;
                    }
                    _timer.Start();
                }
                else {
                    // Stopping also rewinds to the start and resets the direction, so the next run
                    // always begins moving right from zero.
                    if (_timer != null) {
                        _timer.Stop();
                        viewer.ScrollToHorizontalOffset(0.0);
                        _step = 1.0;
                    }
                }
            }

            /// <summary>
            /// Invoked when the scroll timer ticked.
            /// </summary>
            /// <param name="sender">The event sender.</param>
            /// <param name="e">The event data.</param>
            private void Timer_Tick(object sender, EventArgs e)
            {
                ScrollViewer viewer = Target;
                if (viewer != null) {
                    // Maximum offset; e.g. extent 300 and viewport 200 allow offsets 0 to 100.
                    Double diffX = viewer.ExtentWidth - viewer.ViewportWidth;
                    Double newOffset = viewer.HorizontalOffset + _step;
                    // Overshoot is clamped to the end and the direction reverses; at offset 99.5
                    // with step 1 the result is 100 and the step becomes -1.
                    if (newOffset > diffX) {
                        newOffset = diffX;
                        _step = -_step;
                    }
                    else if (newOffset < 0.0) {
                        newOffset = 0.0;
                        _step = -_step;
                    }
                    viewer.ScrollToHorizontalOffset(newOffset);
                }
            }
            #endregion Methods

            #region Properties
            /// <summary>
            /// Gets the <see cref="ScrollViewer"/> the auto-scroll behavior is attached to.
            /// </summary>
            private ScrollViewer Target
            {
                get
                {
                    // Returns null once the viewer has been collected; callers other than the tick
                    // handler do not check for it.
                    if (_target == null || !_target.IsAlive) {
                        return null;
                    }
                    return _target.Target as ScrollViewer;
                }
            } 
            #endregion Properties

            #region ScrollViewer Event Handling
            /// <summary>
            /// Invoked when the mouse entered or left the <see cref="ScrollViewer"/>.
            /// </summary>
            /// <param name="sender">The event sender.</param>
            /// <param name="e">The event data.</param>
            private void ScrollViewer_MouseEnterLeave(object sender, System.Windows.Input.MouseEventArgs e)
            {
                ResetAutoScroll();
            }

            /// <summary>
            /// Invoked when the dependency <see cref="DependencyProperty"/> changed.
            /// </summary>
            /// <param name="sender">The event sender.</param>
            /// <param name="e">The event data.</param>
            private void ScrollViewer_ScrollDependencyPropertyChanged(object sender, DependencyPropertyChangedEventArgs e) 
            {
                ResetAutoScroll();
            }

            /// <summary>
            /// Invoked when the content size of a <see cref="ScrollViewer"/> changed.
            /// </summary>
            /// <param name="sender">The event sender.</param>
            /// <param name="e">The event data.</param>
            private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
            {   
                // Each scroll, including the timer's own, runs the check again, so a change in
                // content size or viewport starts or stops scrolling at once.
                ResetAutoScroll();
            }
            #endregion ScrollViewer Event Handling
        } 
        #endregion AutoHorizontalScroll Behavior
        #endregion Behavior Implementations
    }
}
