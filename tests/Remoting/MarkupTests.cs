/*
 * Tests the markup remoting layer in memory. Commands and events are classes tagged with
 * MarkupCommand or MarkupEvent ids. Transmitters run their filters in order and write each object
 * to an IIpc as bytes. Processors parse the bytes, find the class by its id and call the handler
 * registered for exactly that type, either an attributed method or a handler class. MemoryIpc
 * keeps the sent bytes so a test can hand them straight to a processor, Recorder collects what the
 * handlers receive, and further tests pin the wire shape against FolksyCommand and FolksyEvent and
 * check failures on bad input.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Pritebex.Remoting;
using Xunit;

#pragma warning disable 618 // the Folksy classes are marked obsolete, yet port 7000 still carries them

namespace Wcct.Tests.Remoting
{
    /// <summary>
    /// The parameter type; tests read these values back after a round trip.
    /// </summary>
    public class Payload
    {
        public int Value { get; set; }
        public string Name { get; set; }
    }

    public class Recorder
    {
        /// <summary>
        /// Handlers append what they receive, in arrival order.
        /// </summary>
        public readonly List<object> Items = new List<object>();
    }

    [MarkupCommand("TEST_COMMAND")]
    public class TestCommand : MarkupCommandBase<Payload>
    {
    }

    [MarkupCommandHandler(typeof(TestCommand))]
    public class TestCommandHandler : IDataHandler<IMarkupCommand, Recorder>
    {
        /// <summary>
        /// A class handler, tied to TestCommand by its attribute.
        /// </summary>
        public void Process(IMarkupCommand data, Recorder context) { context.Items.Add(data); }
    }

    [MarkupEvent("TEST_EVENT")]
    public class TestEvent : MarkupEventBase<Payload>
    {
    }

    /// <summary>
    /// Has its own id yet derives from TestEvent, which shows that dispatch matches exact types
    /// only.
    /// </summary>
    [MarkupEvent("DERIVED_EVENT")]
    public class DerivedEvent : TestEvent
    {
    }

    [MarkupEvent("OTHER_EVENT")]
    public class OtherEvent : MarkupEventBase<string>
    {
    }

    [MarkupEventHandler(typeof(OtherEvent))]
    public class OtherEventHandler : IDataHandler<IMarkupEvent, Recorder>
    {
        public void Process(IMarkupEvent data, Recorder context) { context.Items.Add(data); }
    }

    /// <summary>A channel that keeps what is sent, for the paths that need no peer.</summary>
    public class MemoryIpc : IIpc
    {
        /// <summary>
        /// Every Send succeeds and keeps the bytes. State is always Connected, and StateChanged
        /// drops any subscriber.
        /// </summary>
        public readonly List<byte[]> Sent = new List<byte[]>();
        public IpcState State { get { return IpcState.Connected; } }
        public event EventHandler StateChanged { add { } remove { } }
        public bool Send(byte[] bytes) { Sent.Add(bytes); return true; }
    }

    public class MarkupTests
    {
        /// <summary>
        /// Registered as a method group. Its attribute names the event type, which a lambda lacks,
        /// as LambdaRegistersNothingAndSubclassIsNotDispatched shows.
        /// </summary>
        [MarkupEventHandler(typeof(TestEvent))]
        private static void OnTestEvent(IMarkupEvent e, Recorder r) { r.Items.Add(e); }

        [Fact]
        public void CommandGoesThroughFilterWriterAndReaderToItsHandlerInTheFolksyShape()
        {
            var ipc = new MemoryIpc();
            var recorder = new Recorder();
            var transmitter = new MarkupCommandTransmitter<Recorder>(ipc);
            // Stamps Source before the command is written; returning true lets the send go on.
            transmitter.AddDataFilter((c, r) => { c.Source = "WCCT"; return true; });
            var processor = new MarkupCommandProcessor<Recorder>();
            processor.AddCommandHandler<TestCommandHandler>();

            var command = new TestCommand { Target = "AWIC", Authorization = "user", Parameter = new Payload { Value = 7, Name = "wlan0" } };
            transmitter.SendData(command, recorder);
            // Single also proves that one SendData makes exactly one Send.
            processor.Process(Assert.Single(ipc.Sent), recorder);

            var received = Assert.IsType<TestCommand>(Assert.Single(recorder.Items));
            Assert.Equal("WCCT", received.Source);
            Assert.Equal(command.Uin, received.Uin);
            Assert.Equal(command.Timestamp, received.Timestamp);
            Assert.Equal("user", received.Authorization);
            Assert.Equal(7, received.Parameter.Value);
            Assert.Equal("wlan0", received.Parameter.Name);
            // Builds the expected wire form from the same id, source, target, timestamp,
            // authorization, uin and Data. The bytes must match exactly, so the markup writer's
            // output equals FolksyCommand's.
            var folksy = new FolksyCommand("TEST_COMMAND", "WCCT", "AWIC", command.Timestamp, "user", command.Uin, command.Data);
            Assert.Equal(Json.Arrayfy(folksy), ipc.Sent[0]);
        }

        [Fact]
        public void FiltersRunInOrderAndOneReturningFalseStopsTheSend()
        {
            var ipc = new MemoryIpc();
            var order = new StringBuilder();
            var transmitter = new MarkupCommandTransmitter<Recorder>(ipc);
            transmitter.AddDataFilter((c, r) => { order.Append('a'); return true; });
            // Returns false, so the third filter never runs and nothing is sent: the order is
            // "ab".
            transmitter.AddDataFilter((c, r) => { order.Append('b'); return false; });
            transmitter.AddDataFilter((c, r) => { order.Append('c'); return true; });

            transmitter.SendData(new TestCommand(), new Recorder());

            Assert.Equal("ab", order.ToString());
            Assert.Empty(ipc.Sent);
        }

        [Fact]
        public void EventsReachAnAttributedMethodAndAHandlerClass()
        {
            var ipc = new MemoryIpc();
            var recorder = new Recorder();
            var transmitter = new MarkupEventTransmitter<Recorder>(ipc);
            var processor = new MarkupEventProcessor<Recorder>();
            processor.AddEventHandler(OnTestEvent);
            processor.AddEventHandler<OtherEventHandler>();

            transmitter.SendData(new TestEvent { Source = "AWIC", Referrer = "uin-1", Parameter = new Payload { Value = 3 } }, recorder);
            transmitter.SendData(new OtherEvent { Parameter = "text" }, recorder);
            // Messages are processed in the order sent, so Items[0] is the TestEvent.
            foreach (var bytes in ipc.Sent)
            {
                processor.Process(bytes, recorder);
            }

            Assert.Equal(2, recorder.Items.Count);
            var first = Assert.IsType<TestEvent>(recorder.Items[0]);
            Assert.Equal("AWIC", first.Source);
            Assert.Equal("uin-1", first.Referrer);
            Assert.Equal(3, first.Parameter.Value);
            Assert.Equal("text", Assert.IsType<OtherEvent>(recorder.Items[1]).Parameter);
        }

        [Fact]
        public void LambdaRegistersNothingAndSubclassIsNotDispatched()
        {
            var ipc = new MemoryIpc();
            var recorder = new Recorder();
            var processor = new MarkupEventProcessor<Recorder>();
            // A lambda carries no attribute, so nothing is registered and processing a TestEvent
            // throws InvalidOperationException.
            processor.AddEventHandler((e, r) => r.Items.Add(e));
            new MarkupEventTransmitter<Recorder>(ipc).SendData(new TestEvent(), recorder);
            Assert.Throws<InvalidOperationException>(() => processor.Process(ipc.Sent[0], recorder));

            var dispatcher = new TypedDataDispatcher<IMarkupEvent, Recorder>();
            // Registered for TestEvent exactly, so the DerivedEvent written next is not dispatched
            // and Items stays empty.
            dispatcher.AddDataHandler(typeof(TestEvent), (e, r) => r.Items.Add(e));
            dispatcher.WriteData(new DerivedEvent(), recorder);
            Assert.Empty(recorder.Items);
        }

        /// <summary>
        /// Each JSON text lacks either Timestamp or Uin, and parsing throws
        /// JsonSerializationException before any handler runs.
        /// </summary>
        [Theory]
        [InlineData("{\"CommandId\":\"TEST_COMMAND\",\"Uin\":\"1\"}")]
        [InlineData("{\"CommandId\":\"TEST_COMMAND\",\"Timestamp\":\"2020-01-01T00:00:00\"}")]
        public void CommandWithoutTimestampOrUinIsRejected(string json)
        {
            var processor = new MarkupCommandProcessor<Recorder>();
            processor.AddCommandHandler<TestCommandHandler>();
            Assert.Throws<JsonSerializationException>(() => processor.Process(Encoding.UTF8.GetBytes(json), new Recorder()));
        }

        [Fact]
        public void UnknownIdAndDuplicateRegistrationThrowAndNullParameterIsNullText()
        {
            var ipc = new MemoryIpc();
            // A processor with no handlers receives this command, so its id is unknown and
            // processing throws InvalidOperationException.
            new MarkupCommandTransmitter<Recorder>(ipc).SendData(new TestCommand(), null);
            var processor = new MarkupCommandProcessor<Recorder>();
            Assert.Throws<InvalidOperationException>(() => processor.Process(ipc.Sent[0], new Recorder()));

            processor.AddCommandHandler<TestCommandHandler>();
            // Registering the same handler class a second time throws ArgumentException.
            Assert.Throws<ArgumentException>(() => processor.AddCommandHandler<TestCommandHandler>());

            // A command whose Parameter is null has Data equal to the JSON text "null".
            Assert.Equal("null", new TestCommand().Data);
        }

        [Fact]
        public void FolksyCommandCarriesItsDataAsJsonAndFolksyEventRoundTrips()
        {
            var payload = new Payload { Value = 1, Name = "eth0" };
            // The factory stamps its source "WCCT" and puts the payload into Data as Json.Stringfy
            // text.
            var command = (FolksyCommand)new FolksyCommandFactory("WCCT").CreateCommand("REFRESH", payload);
            Assert.Equal("WCCT", command.Source);
            Assert.Equal(Json.Stringfy(payload), command.Data);

            var sent = new FolksyEvent("ADD_ROW") { Source = "AWICMGR", Referrer = command.Uin, Data = command.Data };
            // A round trip through Arrayfy and Parse keeps the id, source, referrer, timestamp and
            // data.
            var read = Json.Parse<FolksyEvent>(Json.Arrayfy(sent));
            Assert.Equal("ADD_ROW", read.EventId);
            Assert.Equal("AWICMGR", read.Source);
            Assert.Equal(command.Uin, read.Referrer);
            Assert.Equal(sent.Timestamp, read.Timestamp);
            Assert.Equal(command.Data, read.Data);
        }
    }
}
