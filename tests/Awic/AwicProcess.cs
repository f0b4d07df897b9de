using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Wcct.Tests.Awic
{
    /// <summary>
    /// Starts one role of the stand-in (stubs/Awic) from the layout its build makes, and stops it.
    /// </summary>
    internal sealed class AwicProcess : IDisposable
    {
        private readonly Process _process;

        public AwicProcess(string relativePath)
        {
            // tests/bin/<Configuration>/net48/ -> stubs/Awic/bin/<Configuration>/net48/
            var outDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var root = outDir.Parent.Parent.Parent.Parent.FullName;
            var exe = Path.Combine(root, "stubs", "Awic", "bin", outDir.Parent.Name, outDir.Name, relativePath);
            var onMono = Type.GetType("Mono.Runtime") != null;
            var info = new ProcessStartInfo(onMono ? "mono" : exe, onMono ? "\"" + exe + "\"" : "")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            _process = Process.Start(info);
            // The first line says the port is open; the rest is read off so the pipe never fills.
            var listening = new ManualResetEventSlim();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = _process.StandardOutput.ReadLine()) != null)
                {
                    if (line.Contains("listening"))
                        listening.Set();
                }
            });
            reader.IsBackground = true;
            reader.Start();
            if (!listening.Wait(10000))
            {
                Dispose();
                throw new InvalidOperationException(exe + " did not start");
            }
        }

        public void Dispose()
        {
            if (!_process.HasExited)
                _process.Kill();
            _process.WaitForExit();
            _process.Dispose();
        }
    }
}
