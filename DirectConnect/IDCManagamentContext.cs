using Pritebex.Toolkit.Wizards;

namespace DirectConnect
{
    /// <summary>
    /// What the command handlers of the markup command channel work on.
    /// </summary>
    public interface IDCManagamentContext
    {
        IDCContext DCContext { get; }
        IWizardService WizardService { get; }
    }
}
