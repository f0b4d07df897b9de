using System;


namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Defines a predicate for condition matching.
    /// </summary>
    /// <remarks>Must be stateless.</remarks>
    public interface IRegistrationPredicate
    {
        /// <summary>
        /// Evaluates whether a condition matched or not.
        /// </summary>
        /// <returns>True if the condition is matched, false otherwise.</returns>
        Boolean Match();
    }
}
