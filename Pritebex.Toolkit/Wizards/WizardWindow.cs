/*
 * Defines a Window for wizards that uses its own default style, exposes a GoBackCommand, carries a
 * WizardIcon attached string property and closes itself on Escape while CanEscape is true, which
 * is the default.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pritebex.Toolkit.Wizards
{
    public class WizardWindow : Window
    {
        /// <summary>
        /// Wrapping the style-key override in the first static field initializer makes it run
        /// before any of this class's properties are registered. Static initializers run in textual
        /// order.
        /// </summary>
        private static DependencyProperty FirstInitialize()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WizardWindow),
                new FrameworkPropertyMetadata(typeof(WizardWindow)));

            return
                DependencyProperty.Register("GoBackCommand", typeof(ICommand), typeof(WizardWindow),
                                            new PropertyMetadata(null));
        }

        public static readonly DependencyProperty GoBackCommandProperty = FirstInitialize();

        public ICommand GoBackCommand
        {
            get { return (ICommand)GetValue(GoBackCommandProperty); }
            set { SetValue(GoBackCommandProperty, value); }
        }

        /// <summary>
        /// Registered with no metadata, so the default is null; this class only stores the value
        /// and never reads it.
        /// </summary>
        public static readonly DependencyProperty WizardIconProperty =
            DependencyProperty.RegisterAttached("WizardIcon", typeof(string), typeof(WizardWindow));

        public static string GetWizardIcon(DependencyObject obj)
        {
            return (string)obj.GetValue(WizardIconProperty);
        }

        public static void SetWizardIcon(DependencyObject obj, string value)
        {
            obj.SetValue(WizardIconProperty, value);
        }

        public static readonly DependencyProperty CanEscapeProperty =
        DependencyProperty.Register("CanEscape", typeof(bool), typeof(WizardWindow),
                                    new PropertyMetadata(true));


        public bool CanEscape
        {
            get { return (bool)GetValue(CanEscapeProperty); }
            set { SetValue(CanEscapeProperty, value); }
        }

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Escape closes the window even if an earlier handler marked the event handled,
            // because e.Handled is not checked.
            if (e != null && e.Key == Key.Escape && CanEscape)
            {
                Close();
            }
        }
    }
}
