/*
 * Clicks a button from code through its UI Automation invoke pattern, so Click is raised as if a
 * user had clicked.
 */
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;

namespace Pritebex.Toolkit
{
    public static class ButtonExtension
    {
        public static void PerformClick(this Button button)
        {
            if (button == null)
            {
                throw new System.ArgumentNullException("button");
            }

            // A disabled button is skipped without any exception.
            if (button.IsEnabled)
            {
                var peer = new ButtonAutomationPeer(button);
                var provider = peer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
                provider.Invoke();
            }
        }
    }
}
