using Pritebex.Toolkit;
using Pritebex.Toolkit.Wizards;

namespace DirectConnect
{
    /// <summary>
    /// Brings the wizard back to the scanning page, which shows the result.
    /// </summary>
    public sealed class DCWizardConnectCompletedEvent : DCEventBase<DCP2PConnectResult>
    {
        public override void OnEnter(DCP2PConnectResult result)
        {
            var wizardService = ServiceLocator.GetInstance<IWizardService>();
            wizardService.GoTo("ScanningView", result);
        }
    }
}
