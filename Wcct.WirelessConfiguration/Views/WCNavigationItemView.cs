/*
 * User control marked with registration, tag and sort-hint attributes from the navigation toolkit;
 * its own code only loads the XAML layout in the constructor.
 */
using System.Windows.Controls;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Navigability;
using System.Windows.Media.Effects;
using Wcct.WirelessConfiguration.Models;
using System.Windows;
using Wcct.WirelessConfiguration.Services;

namespace Wcct.WirelessConfiguration.Views
{
    [ViewRegistration("WCNavigationItemView")]
    [ViewTags("NavigationItem")]
    [ViewSortHint("1")]
    public partial class WCNavigationItemView : UserControl
    {
        public WCNavigationItemView()
        {
            InitializeComponent();
        }
    }
}
