namespace Pritebex.Toolkit.Wizards
{
    /// <summary>
    /// How the wizard leaves a page.
    /// </summary>
    public enum WizardExitMethod
    {
        WizardTo,
        GoTo,
        GoBack,
        Close
    }
}
