/*
 * Routes messages between objects that hold no reference to each other. RegisterListener stores a
 * weak reference to each listener. PublishMessage takes a snapshot of the live targets under the
 * lock, then uses reflection to call each target's instance methods that are marked with
 * MessageReceiverAttribute and take exactly one parameter of the published type. Listeners are
 * never removed explicitly; they drop out once collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BRILERO.Application.Messages
{
    /// <summary>
    /// Delivers published messages to the [MessageReceiver] methods of registered listeners whose
    /// parameter type is the message's type. Listeners are held weakly.
    /// </summary>
    public class MessageManager
    {
        private readonly List<WeakReference> _listeners = new List<WeakReference>();

        public static MessageManager Instance { get; } = new MessageManager();

        public void RegisterListener(object listener)
        {
            lock (_listeners)
            {
                _listeners.Add(new WeakReference(listener));
            }
        }

        public void PublishMessage<T>(T message)
        {
            object[] listeners;
            lock (_listeners)
            {
                // Dead references are pruned on every publish, inside the lock, so the list does
                // not keep entries for collected listeners.
                _listeners.RemoveAll(l => !l.IsAlive);
                listeners = _listeners.Select(l => l.Target).Where(l => l != null).ToArray();
            }
            foreach (var listener in listeners)
            {
                foreach (var method in listener.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    var parameters = method.GetParameters();
                    // The match uses typeof(T), the type the caller published as, and requires
                    // equality: publishing a string as object reaches only receivers taking
                    // object.
                    if (method.IsDefined(typeof(MessageReceiverAttribute)) && parameters.Length == 1 && parameters[0].ParameterType == typeof(T))
                    {
                        method.Invoke(listener, new object[] { message });
                    }
                }
            }
        }
    }
}
