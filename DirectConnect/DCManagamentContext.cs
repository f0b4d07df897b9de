/*
 * Pairs the state machine and the wizard service that App builds, so markup command handlers reach
 * both through one object.
 */
using Pritebex.Toolkit.Wizards;

namespace DirectConnect
{
    public sealed class DCManagamentContext : IDCManagamentContext
    {
        public DCManagamentContext(IDCContext dcContext, IWizardService wizardService)
        {
            this.DCContext = dcContext;
            this.WizardService = wizardService;
        }

        public IDCContext DCContext { get; private set; }

        public IWizardService WizardService { get; private set; }
    }
}
