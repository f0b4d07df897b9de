/*
 * Navigation entry view registered under the NavigationItem tag with sort hint 2. It only loads
 * its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Pritebex.Toolkit.Navigability;

namespace Wcct.NetworkManagement.Views
{
    [ViewRegistration("NWNavigationItemView")]
    [ViewSortHint("2")]
    [ViewTags("NavigationItem")]
    public partial class NWNavigationItemView : UserControl
    {
        public NWNavigationItemView()
        {
            InitializeComponent();
        }
    }
}
