/*
 * Keeps a PasswordBox's Password in two-way sync with a string attached property, so the password
 * can be bound. Each change to the property creates or reuses one helper per box, stored in a
 * private attached property, and that helper writes the new value into the box. Typing in the box
 * raises PasswordChanged, and the helper copies the text back into the property. The IsIdle flag
 * and unhooking the handler keep each direction from feeding back into the other.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pritebex.Toolkit.Behaviors
{
    public static class UnsecuredBehavior
    {
        /// <summary>
        /// The change callback runs only when the value actually changes, so the box is hooked up
        /// only after the first such change.
        /// </summary>
        public static readonly DependencyProperty UpdatingPasswordProperty =
           DependencyProperty.RegisterAttached("UpdatingPassword", typeof(string), typeof(UnsecuredBehavior),
           new PropertyMetadata(string.Empty, OnUpdatingPasswordChanged));

        public static string GetUpdatingPassword(DependencyObject obj)
        {
            return (string)obj.GetValue(UpdatingPasswordProperty);
        }
        public static void SetUpdatingPassword(DependencyObject obj, string value)
        {
            obj.SetValue(UpdatingPasswordProperty, value);
        }

        /// <summary>
        /// Has an effect only on a PasswordBox.
        /// </summary>
        private static void OnUpdatingPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as PasswordBox;
            if (control != null)
            {
                var behavior = GetOrCreateUpdatingPasswordBehavior(control);
                // IsIdle is false while the helper itself is copying typed text into the property;
                // skipping then keeps the box from being overwritten with the value it just
                // produced.
                if (behavior.IsIdle)
                {
                    behavior.UpdatePassword((string)e.NewValue);
                }
            }
        }

        /// <summary>
        /// Holds one helper per box, so the PasswordChanged handler is attached only once.
        /// </summary>
        private static readonly DependencyProperty UpdatingPasswordBehaviorProperty =
            DependencyProperty.RegisterAttached("UpdatingPasswordBehavior",
            typeof(UpdatingPasswordBehavior), typeof(UnsecuredBehavior),
            new PropertyMetadata((PropertyChangedCallback)null));

        private static UpdatingPasswordBehavior GetUpdatingPasswordBehavior(DependencyObject obj)
        {
            return (UpdatingPasswordBehavior)obj.GetValue(UpdatingPasswordBehaviorProperty);
        }
        private static void SetUpdatingPasswordBehavior(DependencyObject obj, UpdatingPasswordBehavior value)
        {
            obj.SetValue(UpdatingPasswordBehaviorProperty, value);
        }

        private static UpdatingPasswordBehavior GetOrCreateUpdatingPasswordBehavior(PasswordBox control)
        {
            var behavior = GetUpdatingPasswordBehavior(control);
            if (behavior == null)
            {
                behavior = new UpdatingPasswordBehavior(control);
                SetUpdatingPasswordBehavior(control, behavior);
            }
            return behavior;
        }

        /// <summary>
        /// Holds the box weakly and carries the flag that tells the change callback where a change
        /// came from.
        /// </summary>
        internal sealed class UpdatingPasswordBehavior
        {
            #region Fields

            private WeakReference _target;

            #endregion

            #region Constructors

            public UpdatingPasswordBehavior(PasswordBox control)
            {
                if (control == null)
                {
                    throw new ArgumentNullException("control");
                }

                _target = new WeakReference(control);
                control.PasswordChanged += PasswordBox_PasswordChanged;
                // Starts idle, so the first property change is written into the box.
                this.IsIdle = true;
            }

            #endregion

            #region Methods

            /// <summary>
            /// Writes the value into the box without raising a round trip back into the attached
            /// property.
            /// </summary>
            public void UpdatePassword(string password)
            {
                var pwdbox = this.TargetObject;
                // Unhooked before the assignment, so the PasswordChanged event it raises does not
                // call SetUpdatingPassword again.
                pwdbox.PasswordChanged -= PasswordBox_PasswordChanged;
                pwdbox.Password = password;
                pwdbox.PasswordChanged += PasswordBox_PasswordChanged;
            }

            #endregion

            #region Properties

            public PasswordBox TargetObject
            {
                get
                {
                    return _target.Target as PasswordBox;
                }
            }

            /// <summary>
            /// False only during PasswordBox_PasswordChanged, while the typed text is being pushed
            /// into the attached property.
            /// </summary>
            public bool IsIdle
            {
                get;
                private set;
            }

            #endregion

            #region Event Handlers

            /// <summary>
            /// Copies the typed password into the attached property, which pushes it to any binding
            /// on that property.
            /// </summary>
            private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
            {
                var control = (PasswordBox)sender;
                // Cleared around the set, so the change callback this triggers does not write the
                // same value back into the box.
                this.IsIdle = false;
                SetUpdatingPassword(control, control.Password);
                this.IsIdle = true;
            }

            #endregion
        }
    }
}
