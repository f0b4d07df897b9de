/*
 * Code-behind for a row showing a property label and a value or progress bar. Mouse and focus
 * events switch the backgrounds of the control and both text blocks among three shared static
 * brushes. Enabling or disabling the control shows or hides txtCover. Write-only properties set
 * the layout from outside, while ValueTxt and ProgressBarValue are dependency properties so they
 * can take part in binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Wcct.WirelessConfiguration.Views
{
    /// <summary>
    /// Interaction logic for WCTroubleshootItem.xaml
    /// </summary>
    public partial class WCTroubleshootItem : UserControl
    {
        public WCTroubleshootItem()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Disabled uses Hidden rather than Collapsed, so txtCover keeps its layout space.
        /// </summary>
        private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsEnabled == true)
            {
                txtCover.Visibility = Visibility.Visible;
            }
            else
            {
                txtCover.Visibility = Visibility.Hidden;
            }
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            mouseenterColor();
        }

        /// <summary>
        /// If txtCover still holds focus when the pointer leaves, the focus color is restored
        /// instead of the plain one, so hovering does not erase the focus highlight.
        /// </summary>
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            if (txtCover.IsFocused)
            {
                focusColor();
            }
            else
            {
                normalColor();
            }
        }

        /// <summary>
        /// GotFocus and LostFocus are routed and bubble, so they also fire when a child such as
        /// txtCover gains or loses focus.
        /// </summary>
        private void UserControl_GotFocus(object sender, RoutedEventArgs e)
        {
            focusColor();
        }

        private void UserControl_LostFocus(object sender, RoutedEventArgs e)
        {
            normalColor();
        }

        private void normalColor()
        {
            this.tbkProperty.Background = WCTroubleshootItem.normalSolidColorBrush;
            this.tbkValue.Background = WCTroubleshootItem.normalSolidColorBrush;
            this.Background = WCTroubleshootItem.normalSolidColorBrush;
        }

        private void focusColor()
        {
            this.tbkProperty.Background = WCTroubleshootItem.focusSolidColorBrush;
            this.tbkValue.Background = WCTroubleshootItem.focusSolidColorBrush;
            this.Background = WCTroubleshootItem.focusSolidColorBrush;
        }

        private void mouseenterColor()
        {
            this.tbkProperty.Background = WCTroubleshootItem.mouseenterSolidColorBrush;
            this.tbkValue.Background = WCTroubleshootItem.mouseenterSolidColorBrush;
            this.Background = WCTroubleshootItem.mouseenterSolidColorBrush;
        }


        public string PropertyStr
        {
            set
            {
                tbkProperty.Text = value;
            }
        }

        /// <summary>
        /// Only true has an effect; setting false later does not undo a right alignment.
        /// </summary>
        public bool IsValueToRight
        {
            set
            {
                if (value == true)
                    tbkValue.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            }
        }

        /// <summary>
        /// Only true has an effect: the progress grid is shown and the value text collapsed, and
        /// false never reverses it.
        /// </summary>
        public bool IsShowProgressBar
        {
            set
            {
                if (value == true)
                {
                    gridprogressbar.Visibility = System.Windows.Visibility.Visible;
                    tbkValue.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Star widths split the row in the ratio 1 to value; for example, 3 gives the first column
        /// a quarter and the second three quarters.
        /// </summary>
        public double ColumnRatio
        {
            set
            {
                col1.Width = new GridLength(1, GridUnitType.Star);
                col2.Width = new GridLength(value, GridUnitType.Star);
            }
        }

        public string ValueTxt
        {
            get { return (string)GetValue(ValueTxtProperty); }
            set { SetValue(ValueTxtProperty, value); }
        }

        public int ProgressBarValue
        {
            get { return (int)GetValue(ProgressBarValueProperty); }
            set { SetValue(ProgressBarValueProperty, value); }
        }

        /// <summary>
        /// Empty metadata means no change callback, so nothing in this code-behind reacts when
        /// these values change.
        /// </summary>
        public static readonly DependencyProperty ValueTxtProperty =
            DependencyProperty.Register("ValueTxt", typeof(string), typeof(WCTroubleshootItem), new PropertyMetadata());

        public static readonly DependencyProperty ProgressBarValueProperty =
            DependencyProperty.Register("ProgressBarValue", typeof(int), typeof(WCTroubleshootItem), new PropertyMetadata());

        /// <summary>
        /// Static and shared by every instance, so reassigning one of these fields changes the
        /// brush each row applies at its next color switch.
        /// </summary>
        public static SolidColorBrush normalSolidColorBrush = new SolidColorBrush(Color.FromRgb(0xFF, 0xFF, 0xFF));
        public static SolidColorBrush focusSolidColorBrush = new SolidColorBrush(Color.FromRgb(0xC0, 0xEB, 0xFD));
        public static SolidColorBrush mouseenterSolidColorBrush = new SolidColorBrush(Color.FromRgb(0xE4, 0xF6, 0xFF));

    }
}
