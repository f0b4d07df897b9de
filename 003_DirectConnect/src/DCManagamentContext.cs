using System;
using Pritebex.Toolkit.Wizards;

namespace DirectConnect
{
    public sealed class DCManagamentContext : IDCManagamentContext
    {
        public DCManagamentContext(IDCContext dcContext, IWizardService wizardService)
        {
            if (dcContext == null)
            {
                throw new ArgumentNullException("dcContext");
            }
            if (wizardService == null)
            {
                throw new ArgumentNullException("wizardService");
            }

            this.DCContext = dcContext;
            this.WizardService = wizardService;
        }

        public IDCContext DCContext { get; private set; }

        public IWizardService WizardService { get; private set; }
    }
}
