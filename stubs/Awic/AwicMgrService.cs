// Stand-in for the vendor's AWiCMgr process (port 7000, see Program.cs): the list of this
// machine's network adapters, in the FolksyEvent form the network page reads.
namespace Awic
{
    using System.Collections.Generic;
    using System.Linq;
    using Pritebex.Remoting;

    internal sealed class AwicMgrService : ServiceBase
    {
        private Dictionary<string, Adapter> _lastRows;

        public override void Configure(Host host)
        {
            base.Configure(host);
            host.CommandProcessor.AddCommandHandler(OnRefresh);
            _lastRows = Rows().ToDictionary(row => row.Guid);
        }

        private List<Adapter> Rows()
        {
            return Machine.Interfaces().Select(n =>
            {
                var guid = Machine.Guid(n);
                return new Adapter
                {
                    Name = n.Name,
                    Guid = guid,
                    ConnectionStatus = n.OperationalStatus.ToString(),
                    Mode = n.NetworkInterfaceType.ToString(),
                    RadioState = "On",
                };
            }).ToList();
        }

        /// <summary>
        /// Sends ADD_ROW for each new or changed adapter and REMOVE_ROW, with the bare Guid, for each
        /// one gone.
        /// </summary>
        public override void Poll()
        {
            var rows = Rows().ToDictionary(row => row.Guid);
            foreach (var row in rows.Values)
            {
                Adapter last;
                if (!_lastRows.TryGetValue(row.Guid, out last) || !last.SameAs(row))
                    Host.SendFolksy("ADD_ROW", Json.Stringfy(row), null);
            }
            foreach (var guid in _lastRows.Keys.Where(guid => !rows.ContainsKey(guid)))
                Host.SendFolksy("REMOVE_ROW", guid, null);
            _lastRows = rows;
        }

        [MarkupCommandHandler(typeof(RefreshCommand))]
        [MarkupCommandHandler(typeof(GetStatusCommand))]
        private void OnRefresh(IMarkupCommand command, Host host)
        {
            host.SendFolksy("REFRESH", Json.Stringfy(Rows()), command.Uin);
        }
    }
}
