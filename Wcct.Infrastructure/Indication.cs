namespace Wcct.Infrastructure
{
    /// <summary>
    /// One state shown by the tray. Instances are compared by reference, so each one is removed
    /// with the same instance it was added with.
    /// </summary>
    public sealed class Indication
    {
        public Indication(IndicationCategory category, string title, string text)
        {
            Category = category;
            Title = title;
            Text = text;
        }

        public IndicationCategory Category { get; private set; }

        public string Title { get; private set; }

        public string Text { get; private set; }
    }
}
