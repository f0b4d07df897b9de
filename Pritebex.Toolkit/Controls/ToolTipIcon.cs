namespace Pritebex.Toolkit.Controls
{
    /// <summary>
    /// Specifies the icon that is displayed in a <see cref="ToolTip"/>.
    /// </summary>
    public enum ToolTipIcon : int
    {
        /// <summary>
        /// No icon is displayed.
        /// </summary>
        None,
        /// <summary>
        /// An informational icon is displayed.
        /// </summary>
        Info,
        /// <summary>
        /// A warning icon is displayed.
        /// </summary>
        Warning,
        /// <summary>
        /// An error icon is displayed.
        /// </summary>
        Error
    }
}
