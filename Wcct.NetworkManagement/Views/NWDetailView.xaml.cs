using System.Windows;
using System.Windows.Controls;
using Pritebex.Toolkit.Navigability;

namespace Wcct.NetworkManagement.Views
{
    [ViewRegistration("NWDetailView")]
    public partial class NWDetailView : UserControl
    {
        private NWDetailViewModel model;
        public NWDetailView()
        {
            InitializeComponent();
            // Each view builds its own view model, which starts its own refresh timer when navigated to.
            model = new NWDetailViewModel();
            this.DataContext = model;
        }
    }
}
