// Stand-in for the Wi-Fi adapter vendor's three helper processes that the Wcct program talks to:
// AWiC (port 7002, radio and connection status), AWiCMgr (port 7000, the adapter list) and
// AWiCDiag (port 7001, adapter details). One program takes its role from its
// own file name, listens on that role's loopback port through Pritebex.Remoting in the server
// role, and answers every command from its own state and this machine's real network facts.
namespace Awic
{
    using System;
    using System.IO;
    using System.Threading;

    internal static class Program
    {
        private static int Main()
        {
            // The build lays out AWiC\AWiC.exe, AWiC\AWiCMgr.exe and ihvs\AWiCDiag.exe: one program,
            // three names.
            var role = Path.GetFileNameWithoutExtension(typeof(Program).Assembly.Location);
            int port;
            string mutexName;
            ServiceBase service;
            switch (role.ToUpperInvariant())
            {
                case "AWIC":
                    port = 7002;
                    mutexName = "{6A66FC10-9949-4501-931B-86D5278110F4}";
                    service = new AwicService();
                    break;
                case "AWICMGR":
                    port = 7000;
                    mutexName = "{DDF41B6D-2229-488e-BE54-D88ACAD7259D}";
                    service = new AwicMgrService();
                    break;
                case "AWICDIAG":
                    port = 7001;
                    mutexName = "{39D9FD02-8DF2-4aa1-B905-850F013B3A5A}";
                    service = new AwicDiagService();
                    break;
                default:
                    Console.Error.WriteLine("{0}: unknown role; run it as AWiC, AWiCMgr or AWiCDiag.", role);
                    return 2;
            }

            // Wcct skips starting a helper whose mutex exists, so the role holds it while it runs.
            using (var mutex = new Mutex(true, mutexName))
            {
                var host = new Host(role);
                service.Configure(host);
                try
                {
                    host.Start(port);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("{0}: port {1} is taken ({2})", role, port, ex.Message);
                    return 1;
                }
                Console.WriteLine("{0}: listening on 127.0.0.1:{1}", role, port);
                host.Run(service);
                Console.WriteLine("{0}: exit", role);
            }
            return 0;
        }
    }
}
