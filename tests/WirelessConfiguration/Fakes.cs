using System;
using System.ComponentModel;
using Pritebex.Remoting;
using Wcct.Infrastructure;

namespace Wcct.Tests.WirelessConfiguration
{
    /// <summary>The application the 001 services hook their shutdown to.</summary>
    internal sealed class FakeAppClosable : IAppClosable
    {
        public event CancelEventHandler Closing;
        public event EventHandler Disposing;

        public bool CanClose()
        {
            return true;
        }

        public void Close()
        {
            Closing?.Invoke(this, new CancelEventArgs());
            Disposing?.Invoke(this, EventArgs.Empty);
        }
    }

    internal static class MarkupEventBytes
    {
        /// <summary>An event as the helper processes write it: the parameter travels as JSON text in Data.</summary>
        public static byte[] Of(string eventId, object parameter)
        {
            return Json.Arrayfy(new { EventId = eventId, Source = "AWiC", Timestamp = DateTime.Now, Data = Json.Stringfy(parameter) });
        }
    }
}
