namespace Pritebex.Toolkit.Behaviors
{
    /// <summary>
    /// Options for text formatting.
    /// </summary>
    public enum TextFormattingMode : int
    {
        /// <summary>
        /// Text layout is set to be better at representing the actual formatting of text when it is at its natural size.
        /// </summary>
        Ideal,
        /// <summary>
        ///  Text layout is set to be consistent with how text is represented when the rendering transform is animating the size of the text.
        /// </summary>
        Display,
    }
}
