namespace Pritebex.Toolkit.Wizards {
    /// <summary>
    /// Pages are addressed by string id; CurrentPageId reports the page currently shown.
    /// </summary>
    public interface IWizardService {
        void WizardTo(string id, object state);
        void WizardTo(string id);
        void GoTo(string id, object state);
        void GoTo(string id);
        string CurrentPageId { get; }

        /// <summary>
        /// Brings the wizard window, if shown, to the front.
        /// </summary>
        void Activate();
    }
}
