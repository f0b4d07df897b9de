/*
 * Wizard page whose labels each get, when loaded, a tooltip holding the label's content passed
 * through Transform.ToWcctWindow.Translate.
 */
using System.Windows;
using System.Windows.Controls;
using Wcct.WirelessConfiguration.Models;
using Wcct.WirelessConfiguration.Properties;
using Wcct.WirelessConfiguration.Services;

namespace Wcct.WirelessConfiguration.Views
{
    /// <summary>
    /// Interaction logic for Wizard3_WirelessLocation.xaml
    /// </summary>
    public partial class Wizard3_WirelessLocation : UserControl
    {
        public Wizard3_WirelessLocation()
        {
            InitializeComponent();
        }

        private void Label_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Label label = (System.Windows.Controls.Label)sender;
            ToolTip altTip = new ToolTip();
            // Content is read once at load, so later changes to it do not update the tooltip; a
            // null Content makes ToString throw.
            altTip.Content = Transform.ToWcctWindow.Translate(label.Content.ToString());
            label.ToolTip = altTip;
        }
    }
}
