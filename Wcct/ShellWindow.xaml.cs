/*
 * The shell window; InitializeComponent builds it from its XAML.
 */
using System.Windows;

namespace Wcct
{
    public partial class ShellWindow : Window
    {
        public ShellWindow()
        {
            InitializeComponent();
        }
    }
}
