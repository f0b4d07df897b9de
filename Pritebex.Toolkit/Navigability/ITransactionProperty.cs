namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Marks a navigation context that replays a journal entry; it is not recorded again.
    /// </summary>
    internal interface ITransactionProperty
    {
    }
}
