/*
 * Code-behind of the scanning page shown by ScanningViewWizard; it loads its XAML.
 */
using System.Windows.Controls;

namespace DirectConnect.Wizard.Pages
{
    public partial class ScanningView : UserControl
    {
        public ScanningView()
        {
            InitializeComponent();
        }
    }
}
