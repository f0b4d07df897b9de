using System;

namespace DirectConnect.Options
{
    public interface OptionRegistration
    {
        /// <summary>
        /// Describes one settings page: its category, the view type shown, and its sort position.
        /// </summary>
        string Category { get; }
        Type ViewType { get; }
        int OrderIndex { get; }
    }
}
