// Stand-in for Caliburn.Micro 1.x (not served): IHandle<T>, IEventAggregator and EventAggregator. A message
// reaches every live subscriber implementing IHandle<T> for the message's type or a base type or interface
// of it, on the UI thread where one is known. Subscribers are held by weak references, as in 1.x.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Caliburn.Micro
{
    public interface IHandle<TMessage>
    {
        void Handle(TMessage message);
    }

    public interface IEventAggregator
    {
        void Subscribe(object instance);

        void Unsubscribe(object instance);

        void Publish(object message);
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly List<Handler> _handlers = new List<Handler>();

        public virtual void Subscribe(object instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            lock (_handlers)
            {
                if (_handlers.Any(h => h.Matches(instance)))
                {
                    return;
                }
                _handlers.Add(new Handler(instance));
            }
        }

        public virtual void Unsubscribe(object instance)
        {
            lock (_handlers)
            {
                // Unlike Caliburn, which removes only the entry that matches instance, this also
                // drops every handler whose subscriber has been collected.
                _handlers.RemoveAll(h => h.Matches(instance) || h.IsDead);
            }
        }

        public virtual void Publish(object message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
            Handler[] toNotify;
            lock (_handlers)
            {
                toNotify = _handlers.ToArray();
            }
            Execute.OnUIThread(() =>
            {
                var messageType = message.GetType();
                var dead = toNotify.Where(h => !h.Handle(messageType, message)).ToList();
                if (dead.Count > 0)
                {
                    lock (_handlers)
                    {
                        _handlers.RemoveAll(dead.Contains);
                    }
                }
            });
        }

        private class Handler
        {
            private readonly WeakReference _reference;
            private readonly List<KeyValuePair<Type, MethodInfo>> _supported = new List<KeyValuePair<Type, MethodInfo>>();

            public Handler(object instance)
            {
                _reference = new WeakReference(instance);
                foreach (var @interface in instance.GetType().GetInterfaces())
                {
                    if (@interface.IsGenericType && @interface.GetGenericTypeDefinition() == typeof(IHandle<>))
                    {
                        var messageType = @interface.GetGenericArguments()[0];
                        _supported.Add(new KeyValuePair<Type, MethodInfo>(messageType, @interface.GetMethod("Handle")));
                    }
                }
            }

            public bool IsDead
            {
                get { return _reference.Target == null; }
            }

            public bool Matches(object instance)
            {
                return ReferenceEquals(_reference.Target, instance);
            }

            /// <summary>
            /// Hands the message to every matching Handle method; false when the subscriber is gone.
            /// </summary>
            public bool Handle(Type messageType, object message)
            {
                var target = _reference.Target;
                if (target == null)
                {
                    return false;
                }
                foreach (var pair in _supported)
                {
                    if (pair.Key.IsAssignableFrom(messageType))
                    {
                        try
                        {
                            pair.Value.Invoke(target, new[] { message });
                        }
                        catch (TargetInvocationException e)
                        {
                            // The handler's own exception is rethrown with its original stack
                            // trace, whereas Caliburn lets the reflection wrapper,
                            // TargetInvocationException, propagate to the publisher.
                            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                        }
                    }
                }
                return true;
            }
        }
    }
}
