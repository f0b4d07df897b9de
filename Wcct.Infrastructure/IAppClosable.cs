using Pritebex.Toolkit;

namespace Wcct.Infrastructure
{
    /// <summary>
    /// The program's main closable: its Disposing event tells the services that the program is
    /// about to end.
    /// </summary>
    public interface IAppClosable : IClosable
    {
    }
}
