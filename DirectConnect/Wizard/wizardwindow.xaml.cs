/*
 * Window that hosts the wizard. It defines an attached WizardIcon string that any element can
 * carry, a GoBackCommand property, and a CanEscape flag that defaults to true. Pressing Escape
 * closes the window only while CanEscape is true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;


namespace DirectConnect.Wizard
{
    /// <summary>
    /// WizardWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WizardWindow : System.Windows.Window
    {
        /// <summary>
        /// Attached property with a null default, read and written through GetWizardIcon and
        /// SetWizardIcon on any DependencyObject.
        /// </summary>
        public static readonly DependencyProperty WizardIconProperty =
           DependencyProperty.RegisterAttached("WizardIcon", typeof(string), typeof(WizardWindow), new PropertyMetadata(null));

        public static string GetWizardIcon(DependencyObject obj)
        {
            return (string)obj.GetValue(WizardIconProperty);
        }
        public static void SetWizardIcon(DependencyObject obj, string value)
        {
            obj.SetValue(WizardIconProperty, value);
        }

        public static readonly DependencyProperty GoBackCommandProperty =
            DependencyProperty.Register("GoBackCommand", typeof(System.Windows.Input.ICommand), typeof(WizardWindow), new PropertyMetadata(null));

        public System.Windows.Input.ICommand GoBackCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(GoBackCommandProperty); }
            set { SetValue(GoBackCommandProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so Escape closes the window unless a page or binding sets this to
        /// false.
        /// </summary>
        public static readonly DependencyProperty CanEscapeProperty =
           DependencyProperty.Register(
           "CanEscape",   // Name
            typeof(Boolean),  // Type
           typeof(WizardWindow),  // Owner
           new PropertyMetadata(true));

        public bool CanEscape
        {
            get { return (Boolean)GetValue(CanEscapeProperty); }
            set { SetValue(CanEscapeProperty, value); }
        }

        public WizardWindow()
        {
            InitializeComponent();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The base handler runs first. The close below does not check e.Handled.
            base.OnKeyDown(e);

            if (e.Key == Key.Escape && CanEscape == true)
            {
                Close();
            }
        }
    }
}
