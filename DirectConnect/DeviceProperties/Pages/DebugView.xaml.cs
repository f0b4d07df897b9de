/*
 * Code-behind for a user control; the only logic is loading its XAML in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Pritebex.DCWlan;
using Pritebex.Toolkit;
using Pritebex.Remoting;

namespace DirectConnect.DeviceProperties.Pages
{
    /// <summary>
    /// DebugView.xaml 的交互逻辑
    /// </summary>
    public partial class DebugView : UserControl
    {
        public DebugView()
        {
            InitializeComponent();
        }
    }
}
