namespace Pritebex.Toolkit.Wizards
{
    /// <summary>
    /// The page a wizard moves to and the state handed to it.
    /// </summary>
    public sealed class WizardContext
    {
        public WizardContext(string pageId, object state)
        {
            PageId = pageId;
            State = state;
        }

        public string PageId { get; private set; }

        public object State { get; private set; }
    }
}
