/*
 * Code-behind for the view registered as "WCSynopsisView". It loads the XAML markup, then gives
 * each new view its own WCSynopsisViewModel as DataContext, which its bindings resolve against.
 */
using System.Windows.Controls;
using Wcct.WirelessConfiguration.Models;
using Pritebex.Toolkit.Navigability;
using System.Windows;
using Pritebex.Toolkit;
using Pritebex.Net;
using Wcct.Infrastructure;
using Wcct.WirelessConfiguration.Services;

namespace Wcct.WirelessConfiguration.Views
{
    /// <summary>
    /// WCSynopsisView.xaml 的交互逻辑
    /// </summary>
    [ViewRegistration("WCSynopsisView")]
    public partial class WCSynopsisView : UserControl
    {
        public WCSynopsisView()
        {
            this.InitializeComponent();

            WCSynopsisViewModel viewModel = new WCSynopsisViewModel();
            this.DataContext = viewModel;
        }
    }
}
