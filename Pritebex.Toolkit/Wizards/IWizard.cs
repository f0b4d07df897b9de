namespace Pritebex.Toolkit.Wizards
{
    /// <summary>
    /// A wizard page's view model that is told how the wizard enters and leaves it.
    /// </summary>
    public interface IWizard
    {
        /// <summary>
        /// Called when the wizard shows the page, with the state handed to it.
        /// </summary>
        void OnWizardEnter(IWizardService service, WizardEnterMethod method, object args);

        /// <summary>
        /// Must return true if the wizard is allowed to leave the page.
        /// </summary>
        bool OnWizardExiting(IWizardService service, WizardExitMethod method);
    }
}
