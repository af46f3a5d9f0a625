/*
 * Checks three shared pieces of the presenter layer: PresenterHelper's subscribe, unsubscribe and
 * clear around the event aggregator, CopyManager's choice among the registered copy services, and
 * how ConnectionPresenter follows the application context's connection and sync flags. The copy
 * test registers its own services and removes them in a finally block, because CopyManager keeps
 * them across tests. The event tests unsubscribe what they added for the same reason.
 */
using System.Collections.Generic;
using System.Linq;
using JaldeMex.Automation.SoMachineBasic.Common.CommonCore.CopyService;
using JaldeMex.Automation.SoMachineBasic.Common.CommonResources;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.Common;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.Events;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.Events.Connection;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace Tests
{
    public class PresenterCommonTests : ProgramTest
    {
        private static void Publish()
        {
            PresenterHelper.Publish<NewProjectEvent, NewProjectEventArgs>(new NewProjectEventArgs());
        }

        [Fact]
        public void PublishedEventsReachSubscribersUntilTheyUnsubscribeOrAreCleared()
        {
            // One counter per handler, so each assert shows which handlers a publish reached.
            var deliveries = new int[3];
            System.Action<NewProjectEventArgs> first = e => deliveries[0]++;
            System.Action<NewProjectEventArgs> second = e => deliveries[1]++;
            System.Action<NewProjectEventArgs> third = e => deliveries[2]++;
            var firstToken = PresenterHelper.Suscribe<NewProjectEvent, NewProjectEventArgs>(first, ThreadOption.PublisherThread);
            Assert.NotNull(firstToken);
            // Subscribing the same action twice gives null and no second subscription, which is
            // why the first publish counts 1 and not 2.
            Assert.Null(PresenterHelper.Suscribe<NewProjectEvent, NewProjectEventArgs>(first, ThreadOption.PublisherThread));
            var token = PresenterHelper.Suscribe<NewProjectEvent, NewProjectEventArgs>(second, ThreadOption.PublisherThread);
            PresenterHelper.Suscribe<NewProjectEvent, NewProjectEventArgs>(third, ThreadOption.PublisherThread);
            Publish();
            Assert.Equal(new[] { 1, 1, 1 }, deliveries);

            // The first handler is removed by its action and the second by its token. Disposing
            // the first's token after its action is already gone throws nothing, and the third
            // handler is the only one left to count.
            PresenterHelper.Unsuscribe<NewProjectEvent, NewProjectEventArgs>(first);
            PresenterHelper.Unsuscribe(token);
            PresenterHelper.Unsuscribe(firstToken);
            Publish();
            Assert.Equal(new[] { 1, 1, 2 }, deliveries);

            // Clear drops every subscription, so nothing counts; subscribing the third handler
            // afterwards works again and returns a token.
            PresenterHelper.Clear();
            Publish();
            Assert.Equal(new[] { 1, 1, 2 }, deliveries);
            Assert.NotNull(PresenterHelper.Suscribe<NewProjectEvent, NewProjectEventArgs>(third, ThreadOption.PublisherThread));
            Publish();
            Assert.Equal(new[] { 1, 1, 3 }, deliveries);
            // If the third handler were left subscribed, it would count the publishes of later
            // tests.
            PresenterHelper.Unsuscribe<NewProjectEvent, NewProjectEventArgs>(third);
        }

        /// <summary>
        /// A copy service whose type and Can answer are set by the test; its Copy, Cut and Paste
        /// methods do nothing.
        /// </summary>
        private class CopyService : ICopyService
        {
            public CopyType Type;
            public bool Can;

            public CopyType GetHighestCopyType { get { return Type; } }
            public CopyType GetHighestCutType { get { return Type; } }
            public CopyType GetHighestPasteType { get { return Type; } }
            public bool CanCopy() { return Can; }
            public bool CanCut() { return Can; }
            public bool CanPaste() { return Can; }
            public void Copy() { }
            public void Cut() { }
            public void Paste() { }
        }

        [Fact]
        public void CopyManagerOffersOnlyTheServicesThatCanAndPastesOnlyTheHighestType()
        {
            var services = new List<CopyService>
            {
                new CopyService { Type = CopyType.Il, Can = true },
                new CopyService { Type = CopyType.Rungs, Can = true },
                new CopyService { Type = CopyType.Pou, Can = false }
            };
            services.ForEach(CopyManager.AddCopyService);
            try
            {
                // The Pou service says it can't, so only the first two services are offered. For
                // paste, only the Rungs service is kept, the highest type among those that can.
                Assert.Equal(services.Take(2), CopyManager.AvailableCopyServices());
                Assert.Equal(services.Take(2), CopyManager.AvailableCutServices());
                Assert.Equal(new[] { services[1] }, CopyManager.AvailablePasteServices());
                Assert.Equal(CopyType.Rungs, CopyManager.GetHighestPasteType());

                services.ForEach(s => s.Can = false);
                // When no service can act, the highest type falls to None.
                Assert.Equal(CopyType.None, CopyManager.GetHighestCopyType());
                Assert.Equal(CopyType.None, CopyManager.GetHighestCutType());
            }
            finally
            {
                // The services are unregistered even when an assert fails, so later tests see no
                // leftover services.
                services.ForEach(CopyManager.RemoveCopyService);
            }
        }

        [Fact]
        public void ConnectionPresenterRelaysTheConnectionAndTheSynchronisation()
        {
            var connected = new List<bool>();
            var token = PresenterHelper.Suscribe<ConnectionStateChangedEvent, ConnectionStateChangedEventArgs>(e => connected.Add(e.Connected), ThreadOption.PublisherThread);
            // Each change of IsConnected publishes the new state once and in order, here true and
            // then false.
            Context.IsConnected = true;
            Context.IsConnected = false;
            PresenterHelper.Unsuscribe(token);
            Assert.Equal(new[] { true, false }, connected);

            // The sync flag sets the connection presenter's label: Equal when true and Not equal
            // when false.
            Context.IsSyncWithPlc = true;
            Assert.Equal(LocalizationResources.EqualLabel, Connection.SyncStatus);
            Context.IsSyncWithPlc = false;
            Assert.Equal(LocalizationResources.NotEqualLabel, Connection.SyncStatus);
        }
    }
}
