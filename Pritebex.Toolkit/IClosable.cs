using System;
using System.ComponentModel;


namespace Pritebex.Toolkit
{
    /// <summary>
    /// Defines an interface to close a component and clean out resources in a defined way.
    /// </summary>
    public interface IClosable
    {
        /// <summary>
        /// Occurs when the <see cref="IClosable"/> instance is about to close.
        /// </summary>
        event CancelEventHandler Closing;
        /// <summary>
        /// Occurs when the <see cref="IClosable"/> is disposed of by a call to its <see cref="Close()"/> method.
        /// </summary>
        event EventHandler Disposing;

        /// <summary>
        /// Determines whether the <see cref="IClosable"/> instance can be closed or not.
        /// </summary>
        /// <returns>true if the component is able to close, false otherwise.</returns>
        bool CanClose();
        /// <summary>
        /// Closes the <see cref="IClosable"/> instance and breaks all existing connections.
        /// </summary>
        void Close();
    }
}
