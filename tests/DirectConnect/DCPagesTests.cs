/*
 * These tests drive the view models of the scanning page and the connect setup page against a real
 * context from a DCTestbed. They call the pages' wizard enter and exit hooks and their commands
 * directly. The recording wizard and the context's state show where each page navigates and which
 * connect it starts.
 */
using System.Linq;
using DirectConnect;
using DirectConnect.Wizard.Pages;
using Pritebex.Toolkit.Wizards;
using Xunit;

namespace Wcct.Tests.DirectConnect
{
    /// <summary>
    /// The view models of the two wizard pages over a real context; no view is created.
    /// </summary>
    [Collection("Ports")]
    public class DCPagesTests
    {
        [Fact]
        public void ScanningPageListsThePeersScansWhileShownAndGoesOnWithTheSelection()
        {
            using (var bed = new DCTestbed())
            {
                var dc = bed.CreateContext("page-a", 7);
                bed.CreateContext("page-b", 3);
                // The pages do not receive the context as a parameter; they resolve it from the
                // service locator, so it must be registered before they are used.
                bed.Register(dc);
                var page = new ScanningViewWizard();

                // Entering with a failed connect result fills the status line with the name of the
                // failed target.
                page.OnWizardEnter(bed.Wizard, WizardEnterMethod.GoTo, new DCP2PConnectResult(bed.Find(dc, "page-b"), DCP2PConnectResultState.Failed));
                Assert.Equal("Could not connect to page-b", page.Status);
                Assert.False(page.NextCommand.CanExecute(null));
                page.SelectedDevice = page.Peers.Single(p => p.name == "page-b");
                // Next can only run once a device is selected.
                Assert.True(page.NextCommand.CanExecute(null));
                page.NextCommand.Execute(null);
                Assert.Equal(new[] { "WizardTo", "ConnectSetupView" }, new[] { bed.Wizard.Calls[0].Item1, bed.Wizard.Calls[0].Item2 });
                // The selected peer is passed on as the navigation state of the setup page.
                Assert.Same(page.SelectedDevice, bed.Wizard.Calls[0].Item3);

                // On top of a hosted group the scan is a state of its own, left on exit.
                dc.GoTo(DCState.P2PHosted);
                // Re-entering while hosted starts the scan as P2PHostedScanning. Leaving the page
                // ends that scan and restores P2PHosted, and the exit is allowed.
                page.OnWizardEnter(bed.Wizard, WizardEnterMethod.GoBack, null);
                Assert.Equal(DCState.P2PHostedScanning, dc.State);
                Assert.True(page.OnWizardExiting(bed.Wizard, WizardExitMethod.WizardTo));
                Assert.Equal(DCState.P2PHosted, dc.State);
            }
        }

        [Fact]
        public void ConnectSetupPageConnectsByPushButtonOrShowsTheRandomPin()
        {
            using (var bed = new DCTestbed())
            {
                var dc = bed.CreateContext("setup-a", 7);
                bed.CreateContext("setup-b", 3);
                bed.Register(dc);
                var peer = bed.Find(dc, "setup-b");
                var page = new ConnectSetupViewWizard();

                // Before the page is entered it has no peer, so the push-button connect cannot
                // run.
                Assert.False(page.QuickConnectCommand.CanExecute(null));
                page.OnWizardEnter(bed.Wizard, WizardEnterMethod.WizardTo, peer);
                Assert.True(page.ConnectUsingRandomPinCommand.CanExecute(null));

                page.ConnectUsingRandomPinCommand.Execute(null);
                Assert.Equal(DCState.P2PConnecting, dc.State);
                Assert.Same(peer, dc.GetP2PConnectingContext().RemoteDevice);
                Assert.Matches("^[0-9]{8}$", page.Pin);
                // While a PIN connect is pending, the push-button connect is disabled. Cancelling
                // and moving the context back to P2PEnabled below makes it available again.
                Assert.False(page.QuickConnectCommand.CanExecute(null));

                dc.FireEvent<DCP2PCancelConnectingEvent>();
                dc.GoTo(DCState.P2PEnabled);
                page.QuickConnectCommand.Execute(null);
                Assert.Equal(DCState.P2PConnecting, dc.State);
            }
        }
    }
}
