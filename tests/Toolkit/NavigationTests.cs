using System;
using System.Collections.Generic;
using System.Reflection;
using Pritebex.Toolkit.Navigability;
using Xunit;

namespace Wcct.Tests.Toolkit
{
    public class NavigationTests
    {
        /// <summary>
        /// CanProcess decides what CanProcessRequest answers; ProcessRequest records the context
        /// and reports success before it returns.
        /// </summary>
        private sealed class FakeHandler : IRequestHandler
        {
            public readonly List<NavigationContext> Processed = new List<NavigationContext>();
            public bool CanProcess = true;

            public FakeHandler()
            {
                // The journal is bound to this handler, so entries it replays come back through
                // ProcessRequest.
                Journal = new RequestNavigationJournal(this);
            }

            public bool IsValid { get { return true; } }

            public IRequestNavigationJournal Journal { get; private set; }

            public bool CanProcessRequest(NavigationContext context) { return CanProcess; }

            public void ProcessRequest(NavigationContext context, Action<NavigationResult> navigationCallback)
            {
                Processed.Add(context);
                if (navigationCallback != null)
                {
                    navigationCallback(new NavigationResult(context, true));
                }
            }
        }

        private sealed class Entry : IRequestNavigationJournalEntry
        {
            public Uri Uri { get; set; }
        }

        // Record is internal; Mono cannot grant friend access to an assembly whose attributes
        // name PresentationFramework (ThemeInfo), so it is reached by reflection.
        private static void Record(IRequestNavigationJournal journal, string uri)
        {
            // Exceptions thrown inside Record arrive wrapped in TargetInvocationException.
            typeof(RequestNavigationJournal).GetMethod("Record", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(journal, new object[] { new Uri(uri) });
        }

        private static NavigationResult Navigate(NavigationService service, string uri)
        {
            // Stays null unless the callback runs before RequestNavigate returns.
            NavigationResult result = null;
            service.RequestNavigate(new Uri(uri), r => result = r);
            return result;
        }

        [Fact]
        public void ServicePassesTheRequestToTheHandlerOfItsId()
        {
            var service = new NavigationService();
            var handler = new FakeHandler();
            var senders = new List<object>();
            // The sender is recorded for both adding and removing the handler, so two entries are
            // expected.
            service.RequestHandlerChanged += (s, e) => senders.Add(s);
            service.AddRequestHandler("Detail", handler);

            // The host Detail picks the handler, and the path View/X becomes Pattern["View"] =
            // "X".
            NavigationResult result = Navigate(service, "toolkit://Detail/View/X");

            Assert.True(result.Result);
            Assert.Equal("X", Assert.Single(handler.Processed).Pattern["View"]);
            Assert.True(service.CanRequestNavigate(new Uri("toolkit://Detail/View/X")));
            // Removal by "DETAIL" succeeds, so handler ids are matched regardless of case.
            Assert.True(service.RemoveRequestHandler("DETAIL"));
            Assert.Equal(new object[] { service, service }, senders);
        }

        [Fact]
        public void ServiceAnswersErrorWithoutHandlerAndFalseWhenHandlerRefuses()
        {
            var service = new NavigationService();
            var handler = new FakeHandler { CanProcess = false };
            service.AddRequestHandler("Detail", handler);

            // The host Navigation has no handler, so Result is null and Error holds
            // NavigationInvalidHandlerException.
            NavigationResult missing = Navigate(service, "toolkit://Navigation/List/NavigationItem");
            // A handler that refuses gives Result false with no Error, and ProcessRequest is never
            // called.
            NavigationResult refused = Navigate(service, "toolkit://Detail/View/X");

            Assert.Null(missing.Result);
            Assert.IsType<NavigationInvalidHandlerException>(missing.Error);
            Assert.False(refused.Result);
            Assert.Null(refused.Error);
            Assert.Empty(handler.Processed);
        }

        [Fact]
        public void SendOrPostNavigatePassesTheHandlersAnswerToTheCallback()
        {
            var service = new NavigationService();
            service.AddRequestHandler("Detail", new FakeHandler());
            NavigationResult result = null;

            // Takes the URI as a string; the result is checked right after, so the callback has
            // already run.
            service.SendOrPostNavigate("toolkit://Detail/View/X", r => result = r);

            Assert.True(result.Result);
        }

        [Fact]
        public void JournalReplaysTheEntryAsATransactionAndDropsTheEntriesAfterANewOne()
        {
            var handler = new FakeHandler();
            var journal = handler.Journal;
            // After A and B are recorded, B is the current entry.
            Record(journal, "toolkit://Detail/View/A");
            Record(journal, "toolkit://Detail/View/B");

            // GoBack replays A through the handler. Recording C after that drops B, so there is
            // nothing to go forward to.
            journal.GoBack();
            Record(journal, "toolkit://Detail/View/C");

            NavigationContext replayed = Assert.Single(handler.Processed);
            // The interface is matched by name only.
            Assert.Contains(replayed.GetType().GetInterfaces(), i => i.Name == "ITransactionProperty");
            Assert.Equal("A", replayed.Pattern["View"]);
            Assert.False(journal.CanGoForward);
            Assert.Equal(new Uri("toolkit://Detail/View/C"), journal.CurrentEntry.Uri);
            // History is now A, C: one GoBack reaches A, and the next has nothing behind it and
            // throws.
            journal.GoBack();
            Assert.Throws<InvalidOperationException>(() => journal.GoBack());
        }

        [Fact]
        public void ContextEqualsJournalEntryIgnoringCase()
        {
            var context = new NavigationContext("toolkit://Detail/View/A");

            // A host that differs only in case still counts as equal, a different path doesn't,
            // and a null entry gives false.
            Assert.True(NavigationContextExtensions.AreNavigationEqual(context, new Entry { Uri = new Uri("toolkit://detail/View/A") }));
            Assert.False(NavigationContextExtensions.AreNavigationEqual(context, new Entry { Uri = new Uri("toolkit://Detail/View/B") }));
            Assert.False(NavigationContextExtensions.AreNavigationEqual(context, null));
        }
    }
}
