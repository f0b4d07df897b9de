/*
 * Handles the scan-devices UI command. It navigates the wizard to "ScanningView" when the DC
 * context says scanning can start. Otherwise it only brings the wizard forward, without changing
 * its page.
 */
using Pritebex.Remoting;
using Pritebex.DCWlan;

namespace DirectConnect
{
    [MarkupCommandHandler(typeof(DCScanDevicesUICommand))]
    public sealed class DCScanDevicesUICommandHandler : IDataHandler<IMarkupCommand, IDCManagamentContext>
    {
        public void Process(IMarkupCommand data, IDCManagamentContext context)
        {
            var dcContext = context.DCContext;
            var wizardService = context.WizardService;
            if (dcContext.GetCanStartScanning())
            {
                wizardService.GoTo("ScanningView");
            }
            else
            {
                wizardService.Activate();
            }
        }
    }
}
