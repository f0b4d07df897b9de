using System;


namespace Pritebex.Toolkit
{
    /// <summary>
    /// Provides a safe way to free and empty large resources of an object.
    /// </summary>
    public interface IUnloadable
    {
        /// <summary>
        /// Unintializes the object for further usage and frees its resources.
        /// </summary>
        /// <exception cref="System.NotSupportedException">The <see cref="Unload"/> method is not supported on this <see cref="IUnloadable"/> instance.</exception>
        /// <remarks>You can check whether this <see cref="IUnloadable"/> instance supports the <see cref="Unload"/> method through a test of the dynamic type using the is operator.</remarks>
        void Unload();
    }
}
