// Stand-in for Prism 4's event aggregator (Microsoft.Practices.Prism.Events), which no registry serves:
// only the members that the program calls, written from its callers.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Practices.Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// Holds one event object a type.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                EventBase existing;
                if (!_events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    _events.Add(typeof(TEventType), existing);
                }
                return (TEventType)existing;
            }
        }
    }

    public abstract class EventBase
    {
    }

    /// <summary>
    /// Disposing the token ends its subscription.
    /// </summary>
    public class SubscriptionToken : IDisposable
    {
        private readonly Action<SubscriptionToken> _unsubscribe;

        public SubscriptionToken(Action<SubscriptionToken> unsubscribe)
        {
            _unsubscribe = unsubscribe;
        }

        public void Dispose()
        {
            _unsubscribe(this);
        }
    }

    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private class Subscription
        {
            public Action<TPayload> Action;
            public SubscriptionToken Token;
            public SynchronizationContext Context;
        }

        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        /// <summary>
        /// Unlike Prism, which by default keeps only a weak reference to the action, this stub
        /// holds it strongly, and a UIThread subscription made where SynchronizationContext.Current
        /// is null runs on the publisher's thread.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            var subscription = new Subscription
            {
                Action = action,
                Token = new SubscriptionToken(Unsubscribe),
                Context = threadOption == ThreadOption.UIThread ? SynchronizationContext.Current : null
            };
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }
            return subscription.Token;
        }

        public void Unsubscribe(Action<TPayload> action)
        {
            lock (_subscriptions)
            {
                // Removes every subscription of this action, where Prism removes only the first
                // one that matches.
                _subscriptions.RemoveAll(s => s.Action == action);
            }
        }

        private void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Token == token);
            }
        }

        public void Publish(TPayload payload)
        {
            List<Subscription> subscriptions;
            lock (_subscriptions)
            {
                subscriptions = new List<Subscription>(_subscriptions);
            }
            foreach (var subscription in subscriptions)
            {
                var action = subscription.Action;
                if (subscription.Context == null)
                    action(payload);
                else
                    subscription.Context.Send(state => action(payload), null);
            }
        }
    }
}
