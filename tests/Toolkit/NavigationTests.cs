using System;
using System.Collections.Generic;
using Pritebex.Toolkit.Navigability;
using Xunit;

namespace Wcct.Tests.Toolkit
{
    public class NavigationTests
    {
        private sealed class FakeHandler : IRequestHandler
        {
            public readonly List<NavigationContext> Processed = new List<NavigationContext>();
            public bool CanProcess = true;

            public FakeHandler()
            {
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

        private static NavigationResult Navigate(NavigationService service, string uri)
        {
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
            service.RequestHandlerChanged += (s, e) => senders.Add(s);
            service.AddRequestHandler("Detail", handler);

            NavigationResult result = Navigate(service, "toolkit://Detail/View/X");

            Assert.True(result.Result);
            Assert.Equal("X", Assert.Single(handler.Processed).Pattern["View"]);
            Assert.True(service.CanRequestNavigate(new Uri("toolkit://Detail/View/X")));
            Assert.True(service.RemoveRequestHandler("DETAIL"));
            Assert.Equal(new object[] { service, service }, senders);
        }

        [Fact]
        public void ServiceAnswersErrorWithoutHandlerAndFalseWhenHandlerRefuses()
        {
            var service = new NavigationService();
            var handler = new FakeHandler { CanProcess = false };
            service.AddRequestHandler("Detail", handler);

            NavigationResult missing = Navigate(service, "toolkit://Navigation/List/NavigationItem");
            NavigationResult refused = Navigate(service, "toolkit://Detail/View/X");

            Assert.Null(missing.Result);
            Assert.IsType<NavigationInvalidHandlerException>(missing.Error);
            Assert.False(refused.Result);
            Assert.Null(refused.Error);
            Assert.Empty(handler.Processed);
        }

        [Fact]
        public void JournalReplaysTheEntryAsATransactionAndDropsTheEntriesAfterANewOne()
        {
            var handler = new FakeHandler();
            var journal = (RequestNavigationJournal)handler.Journal;
            journal.Record(new Uri("toolkit://Detail/View/A"));
            journal.Record(new Uri("toolkit://Detail/View/B"));

            journal.GoBack();
            journal.Record(new Uri("toolkit://Detail/View/C"));

            NavigationContext replayed = Assert.Single(handler.Processed);
            Assert.IsAssignableFrom<ITransactionProperty>(replayed);
            Assert.Equal("A", replayed.Pattern["View"]);
            Assert.False(journal.CanGoForward);
            Assert.Equal(new Uri("toolkit://Detail/View/C"), journal.CurrentEntry.Uri);
            journal.GoBack();
            Assert.Throws<InvalidOperationException>(() => journal.GoBack());
        }

        [Fact]
        public void ContextEqualsJournalEntryIgnoringCase()
        {
            var handler = new FakeHandler();
            var journal = (RequestNavigationJournal)handler.Journal;
            var context = new NavigationContext("toolkit://Detail/View/A");

            journal.Record(new Uri("toolkit://detail/View/A"));
            bool same = NavigationContextExtensions.AreNavigationEqual(context, journal.CurrentEntry);
            journal.Record(new Uri("toolkit://Detail/View/B"));
            bool other = NavigationContextExtensions.AreNavigationEqual(context, journal.CurrentEntry);

            Assert.True(same);
            Assert.False(other);
        }
    }
}
