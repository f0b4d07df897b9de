/*
 * Code-behind of the general options view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace DirectConnect.Options.Pages
{
    public partial class GeneralOptionView : UserControl
    {
        public GeneralOptionView()
        {
            InitializeComponent();
        }
    }
}
