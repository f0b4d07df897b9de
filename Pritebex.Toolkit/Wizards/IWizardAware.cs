namespace Pritebex.Toolkit.Wizards {
    public interface IWizardAware {
        /// <summary>
        /// Called when the wizard arrives at this page, with the shared wizard context.
        /// </summary>
        void OnWizardTo(WizardContext wizardContext);

        /// <summary>
        /// Must return true if wizard is allowed to move.
        /// </summary>
        bool OnWizardFrom(WizardContext wizardContext);
    }
}
