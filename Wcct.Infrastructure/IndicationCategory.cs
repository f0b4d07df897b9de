namespace Wcct.Infrastructure
{
    /// <summary>
    /// Severity of an indication, in rising order.
    /// </summary>
    public enum IndicationCategory
    {
        Normal,
        Error,
        Critical
    }
}
