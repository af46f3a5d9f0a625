namespace JaldeMex.Automation.SoMachineBasic.UI.Presenters.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.ServiceLocation;
    using JaldeMex.Automation.SoMachineBasic.Common.CommonCore.Log;

    /// <summary>
    /// Static wrappers over the Prism event aggregator. Subscriptions made here are tracked in
    /// EventRegistered, keyed by callback.
    /// </summary>
    public class PresenterHelper
    {
        public static IBasePresenter Presenter { get; set; }

        /// <summary>
        ///     Gets the event aggregator.
        /// </summary>
        public static IEventAggregator EventAggregator
        {
            // Resolved through the service locator on every access rather than cached, so
            // ServiceLocator.Current must be set before any call.
            get { return ServiceLocator.Current.GetInstance<IEventAggregator>(); }
        }

        /// <summary>
        ///     The logger.
        /// </summary>
        private static readonly ILogger Logger = LoggerManager.Get<PresenterHelper>();

        /// <summary>
        /// Delegate keys compare by target and method, so the same method on the same instance is
        /// one key even across different event types.
        /// </summary>
        private static readonly Dictionary<Delegate, SubscriptionToken> EventRegistered =
            new Dictionary<Delegate, SubscriptionToken>();

        /// <summary>
        ///     Publishes an Event.
        /// </summary>
        /// <typeparam name="E">Type of the event <see cref="EventBase" />.</typeparam>
        /// <typeparam name="B">Type of the message <see cref="EventArgs" />.</typeparam>
        /// <param name="eventArgs">The event parameters <see cref="EventArgs" />.</param>
        public static void Publish<E, B>(B eventArgs) where E : CompositePresentationEvent<B>, new()
        {
            var eventAggregator = EventAggregator;
            if (eventAggregator == null)
            {
                // A missing aggregator only logs at debug level, and the publish is dropped
                // without an exception.
                Logger.LogDebug("Can not publish " + eventArgs + " because the EventAggregator is null");
                return;
            }

            var eventType = eventAggregator.GetEvent<E>();
            if (eventType == null)
            {
                Logger.LogDebug("Can not publish " + eventArgs + " because the Event type " + typeof(E) +
                                " is not registered");
                return;
            }

            eventType.Publish(eventArgs);
        }

        /// <summary>
        ///     Subscribes to an Event.
        /// </summary>
        /// <typeparam name="E">Type of the event <see cref="EventBase" />.</typeparam>
        /// <typeparam name="B">Type of the message <see cref="EventArgs" />.</typeparam>
        /// <param name="callback">The method to be called from the Event publisher <see cref="Action" />.</param>
        /// <param name="threadOption">
        ///     Specifies on which thread to receive the delivery of the Event. <see cref="ThreadOption" />.
        /// </param>
        /// <returns>The Subscription information <see cref="SubscriptionToken" />.</returns>
        public static SubscriptionToken Suscribe<E, B>(
            Action<B> callback,
            ThreadOption threadOption = ThreadOption.UIThread) where E : CompositePresentationEvent<B>, new()
        {
            var eventAggregator = EventAggregator;
            if (eventAggregator == null)
            {
                Logger.LogDebug("Can not suscribe to " + callback + " because the EventAggregator is null");
                return null;
            }

            var eventType = eventAggregator.GetEvent<E>();
            if (eventType == null)
            {
                Logger.LogDebug("Can not suscribe to " + callback + " because the Event type " + typeof(E) +
                                " is not registered");
                return null;
            }

            // The key is the callback alone, so a callback already subscribed to any event type is
            // refused here. Callers then get a null token.
            if (EventRegistered.ContainsKey(callback))
            {
                Logger.LogDebug("Can not suscribe to " + callback + " because the Event type " + typeof(E) +
                                " is already registered");
                return null;
            }


            // The token is recorded only after Subscribe returns, so a throwing Subscribe leaves
            // nothing registered.
            var subscriptionToken = eventType.Subscribe(callback, threadOption);
            EventRegistered.Add(callback, subscriptionToken);

            return subscriptionToken;
        }

        /// <summary>
        ///     Unsubscribes to an Event.
        /// </summary>
        /// <typeparam name="E">Type of the event <see cref="EventBase" />.</typeparam>
        /// <typeparam name="B">Type of the message <see cref="EventArgs" />.</typeparam>
        /// <param name="callback">The method to be called from the Event publisher <see cref="Action" />.</param>
        public static void Unsuscribe<E, B>(Action<B> callback) where E : CompositePresentationEvent<B>, new()
        {
            var eventAggregator = EventAggregator;
            if (eventAggregator == null)
            {
                return;
            }

            var eventType = eventAggregator.GetEvent<E>();
            if (eventType == null)
            {
                return;
            }

            eventType.Unsubscribe(callback);
            // Removing a callback that was never recorded is a no-op.
            EventRegistered.Remove(callback);
        }

        /// <summary>
        ///     Unsubscribes to an Event.
        /// </summary>
        /// <param name="subscriptionToken">
        ///     The Event identifier when unsubscribed <see cref="SubscriptionToken."/>.
        /// </param>
        public static void Unsuscribe(SubscriptionToken subscriptionToken)
        {
            // Reverse lookup from the token to its callback, so the dictionary entry can be
            // dropped after the token is disposed.
            var key = EventRegistered.FirstOrDefault(p => p.Value == subscriptionToken).Key;
            subscriptionToken.Dispose();
            if (key != null)
                EventRegistered.Remove(key);
        }

        public static void Clear()
        {
            var eventAggregator = EventAggregator;
            // Disposing a token ends its subscription, and the registry is emptied so the same
            // callbacks can subscribe again. Nothing happens when the aggregator cannot be
            // resolved or no subscriptions exist.
            if ((eventAggregator != null) && (EventRegistered != null) && (EventRegistered.Count > 0))
            {
                foreach (var entry in EventRegistered)
                {
                    entry.Value.Dispose();
                }
                EventRegistered.Clear();
            }
        }
    }
}
