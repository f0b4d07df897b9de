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

    /// <summary>
    /// Names the category and the view of a settings page on its view model.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class OptionRegistrationAttribute : Attribute, OptionRegistration
    {
        public OptionRegistrationAttribute(string category, Type viewType)
        {
            this.Category = category;
            this.ViewType = viewType;
        }

        public string Category { get; private set; }

        public Type ViewType { get; private set; }

        public int OrderIndex { get; set; }
    }
}
