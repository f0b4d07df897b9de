namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Marks a navigation context built by the toolkit from a part of another URI.
    /// </summary>
    internal interface IInternalProperty
    {
    }
}
