using Pritebex.Toolkit.Controls;
using Wcct.Infrastructure;

namespace Wcct
{
    /// <summary>
    /// The shell window's model; it raises Disposing for the whole program when the window closes.
    /// </summary>
    internal sealed class ShellModel : ObservableWindowModel, IAppClosable
    {
    }
}
