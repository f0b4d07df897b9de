namespace Pritebex.Toolkit.Modularity
{
    /// <summary>
    /// Defines a behavior of a <see cref="Extensibility.Registration"/> that gets performed when activated.
    /// </summary>
    public interface IRegistrationBehavior
    {
        /// <summary>
        /// Setups the behavior upon the given <see cref="Extensibility.Registration"/>.
        /// </summary>
        /// <param name="registration">The <see cref="Extensibility.Registration"/> to use.</param>
        void Setup(Extensibility.Registration registration);
        /// <summary>
        /// Peforms the behavior of the <see cref="Extensibility.Registration"/>.
        /// </summary>
        /// <param name="args">Arguments that hold further information about the perfoming behavior.</param>
        void Run(object args);
    }
}
