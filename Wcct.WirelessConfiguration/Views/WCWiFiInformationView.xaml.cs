/*
 * Shows Wi-Fi information. The constructor creates its own WCWiFiInformationViewModel and binds it
 * as DataContext after the XAML loads. The view is registered under its name with Singleton cache
 * mode.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Pritebex.Toolkit.Navigability;
using Wcct.Infrastructure;

namespace Wcct.WirelessConfiguration.Views
{
    /// <summary>
    /// Interaction logic for WCWiFiInformationView.xaml
    /// </summary>
    [ViewRegistration("WCWiFiInformationView", CacheMode = "Singleton")]
    public partial class WCWiFiInformationView : UserControl
    {
        private WCWiFiInformationViewModel model;

        public WCWiFiInformationView()
        {
            InitializeComponent();
            model = new WCWiFiInformationViewModel();
            DataContext = model;
        }
    }
}
