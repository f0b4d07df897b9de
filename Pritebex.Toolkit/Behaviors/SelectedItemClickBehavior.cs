/*
 * Runs a bound command when the user clicks a ListBoxItem that was already selected, but not on a
 * double-click. Setting the Command or CommandParameter attached property on a ListBoxItem creates
 * one helper per item, stored in a private attached property. The helper watches mouse presses and
 * left-button releases on the item. A qualifying click schedules the command after the system
 * double-click time plus 100 ms, and any new press on the item cancels a run that is still
 * pending.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Forms = System.Windows.Forms;

namespace Pritebex.Toolkit.Behaviors
{
    public static class SelectedItemClickBehavior
    {
        #region Properties

        /// <summary>
        /// Has an effect only on a ListBoxItem; on other objects the value is stored but no helper
        /// is created.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
                DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(SelectedItemClickBehavior),
                new PropertyMetadata(null, OnCommandChanged));

        /// <summary>
        /// Holds the one helper per item, so that the command and its parameter, set in either
        /// order, reach the same instance.
        /// </summary>
        private static readonly DependencyProperty SelectedListBoxItemClickCommandBehaviorProperty =
            DependencyProperty.RegisterAttached("SelectedListBoxItemClickCommandBehavior",
            typeof(SelectedListBoxItemClickCommandBehavior), typeof(SelectedItemClickBehavior),
            new PropertyMetadata((PropertyChangedCallback)null));

        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }
        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        private static SelectedListBoxItemClickCommandBehavior GetSelectedListBoxItemClickCommandBehavior(DependencyObject obj)
        {
            return (SelectedListBoxItemClickCommandBehavior)obj.GetValue(SelectedListBoxItemClickCommandBehaviorProperty);
        }
        private static void SetSelectedListBoxItemClickCommandBehavior(DependencyObject obj, SelectedListBoxItemClickCommandBehavior value)
        {
            obj.SetValue(SelectedListBoxItemClickCommandBehaviorProperty, value);
        }

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(SelectedItemClickBehavior),
            new PropertyMetadata((object)null, OnCommandParameterChanged));

        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }
        public static void SetCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParameterProperty, value);
        }

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ListBoxItem;
            if (control != null)
            {
                var behavior = GetOrCreateCommandBehavior(control);
                behavior.Command = e.NewValue as ICommand;
            }
        }

        private static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ListBoxItem;
            if (control != null)
            {
                var behavior = GetOrCreateCommandBehavior(control);
                behavior.CommandParameter = e.NewValue;
            }
        }

        /// <summary>
        /// Both change callbacks go through here, so whichever property is set first creates the
        /// helper and the other one reuses it.
        /// </summary>
        private static SelectedListBoxItemClickCommandBehavior GetOrCreateCommandBehavior(ListBoxItem control)
        {
            var behavior = GetSelectedListBoxItemClickCommandBehavior(control);
            if (behavior == null)
            {
                behavior = new SelectedListBoxItemClickCommandBehavior(control);
                SetSelectedListBoxItemClickCommandBehavior(control, behavior);
            }
            return behavior;
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// Holds the command state for one ListBoxItem and decides from its mouse events whether a
        /// click counts.
        /// </summary>
        internal sealed class SelectedListBoxItemClickCommandBehavior
        {
            #region Fields

            /// <summary>
            /// The item is held weakly, so TargetObject returns null once the item has been
            /// collected.
            /// </summary>
            private WeakReference _target;
            /// <summary>
            /// Pending delayed run of the command, kept so that a following press can cancel it.
            /// </summary>
            private DispatcherDelayOperation _executeCommandOperation;
            /// <summary>
            /// True when the latest press landed on an item that was already selected and was not
            /// the second press of a double-click.
            /// </summary>
            private bool _isSelectedItemClick;
            /// <summary>
            /// Starts at MinValue, so the first press always counts as far apart from any earlier
            /// one.
            /// </summary>
            private DateTime _previewMouseDownTime = DateTime.MinValue;

            #endregion

            #region Constructors

            public SelectedListBoxItemClickCommandBehavior(ListBoxItem control)
            {
                if (control == null)
                {
                    throw new ArgumentNullException("control");
                }

                _target = new WeakReference(control);
                // Releases are handled by the bubbling event, while presses use the preview event
                // so the selection is read before the item handles the press.
                control.MouseLeftButtonUp += ListBoxItem_MouseLeftButtonUp;
                control.PreviewMouseDown += ListBoxItem_PreviewMouseDown;
            }

            #endregion

            #region Properties

            public ICommand Command
            {
                get;
                set;
            }

            public object CommandParameter
            {
                get;
                set;
            }

            public ListBoxItem TargetObject
            {
                get
                {
                    return _target.Target as ListBoxItem;
                }
            }

            /// <summary>
            /// Read from the Windows Forms system settings on each access, so it follows changes
            /// the user makes.
            /// </summary>
            public static int DoubleClickTime
            {
                get
                {
                    return Forms.SystemInformation.DoubleClickTime;
                }
            }

            #endregion

            #region Event Handlers

            /// <summary>
            /// Runs on every press, of any mouse button, before the item updates its selection.
            /// </summary>
            private void ListBoxItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
            {
                // A new press within the delay means a double-click or a fresh click, so the run
                // scheduled earlier is dropped.
                if (_executeCommandOperation != null)
                {
                    _executeCommandOperation.Cancel();
                    _executeCommandOperation = null;
                }

                // For example, with a 500 ms double-click time, presses 300 ms apart make the
                // second one part of a double-click, and 800 ms apart make it a new click.
                var delta = DateTime.Now - _previewMouseDownTime;
                if (delta > TimeSpan.FromMilliseconds(DoubleClickTime))
                {
                    var control = (ListBoxItem)sender;
                    _isSelectedItemClick = control.IsSelected;
                }
                else
                {
                    // The second press of a double-click never counts, even on a selected item.
                    _isSelectedItemClick = false;
                }

                // Recorded after the check so the next press is measured against this one.
                _previewMouseDownTime = DateTime.Now;
            }

            private void ListBoxItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
            {
                // ClickCount of 1 excludes the release that ends a double-click.
                if (_isSelectedItemClick && e.ClickCount == 1)
                {
                    var control = (ListBoxItem)sender;
                    // Checked again at release, because the press may have changed the selection.
                    if (control.IsSelected)
                    {
                        // For example, a 500 ms double-click time gives 600 ms, which leaves room
                        // for a second click to cancel the run before it starts.
                        var delay = DoubleClickTime + 100;
                        _executeCommandOperation = DispatcherHelper.DelayInvoke(delay, () => ExecuteCommand());
                    }
                }
            }
            /// <summary>
            /// Passes the same parameter to CanExecute and Execute, and returns true only when the
            /// command actually ran.
            /// </summary>
            private bool ExecuteCommand()
            {
                var command = Command;
                if (command != null)
                {
                    var param = CommandParameter;
                    if (command.CanExecute(param))
                    {
                        command.Execute(param);
                        return true;
                    }
                }
                return false;
            }

            #endregion
        }

        #endregion
    }
}
