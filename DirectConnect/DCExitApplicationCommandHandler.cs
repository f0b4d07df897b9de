using Pritebex.Remoting;
using Pritebex.Toolkit;

namespace DirectConnect
{
    [MarkupCommandHandler(typeof(DCExitApplicationCommand))]
    public sealed class DCExitApplicationCommandHandler : IDataHandler<IMarkupCommand, IDCManagamentContext>
    {
        /// <summary>
        /// Closes only when the command's authorization equals the current Windows account name;
        /// any other request is ignored without a reply.
        /// </summary>
        public void Process(IMarkupCommand data, IDCManagamentContext context)
        {
            var user = System.Security.Principal.WindowsIdentity.GetCurrent();
            if (user != null && user.Name == data.Authorization)
            {
                var mainClosable = ServiceLocator.GetInstance<IMainClosable>();
                mainClosable.TryCloseApplication();
            }
        }
    }
}
