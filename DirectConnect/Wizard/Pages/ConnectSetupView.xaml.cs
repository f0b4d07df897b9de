/*
 * Code-behind of the connect setup page; it only loads its XAML.
 */
using System.Windows.Controls;

namespace DirectConnect.Wizard.Pages
{
    public partial class ConnectSetupView : UserControl
    {
        public ConnectSetupView()
        {
            InitializeComponent();
        }
    }
}
