namespace Pritebex.Toolkit.Wizards
{
    /// <summary>
    /// How the wizard came to a page.
    /// </summary>
    public enum WizardEnterMethod
    {
        WizardTo,
        GoTo,
        GoBack
    }
}
