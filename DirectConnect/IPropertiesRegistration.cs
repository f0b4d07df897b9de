using System;

namespace DirectConnect
{
    /// <summary>
    /// Describes one properties page: its category, the view type shown, and its sort position.
    /// </summary>
    public interface IPropertiesRegistration
    {
        string Category { get; }
        Type ViewType { get; }
        int OrderIndex { get; }
    }
}
