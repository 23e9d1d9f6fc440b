/*
 * Maps each message to a list of callbacks: Register appends under a lock, and NotifyColleagues
 * calls a message's callbacks in registration order with the same argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Flow.Core.Mediator
{
    /// <summary>
    /// Passes device messages to the colleagues that the library's caller registers for them.
    /// </summary>
    public class AudioMediator
    {
        public static AudioMediator Instance { get; } = new AudioMediator();

        readonly Dictionary<Messages, List<Action<object>>> colleagues = new Dictionary<Messages, List<Action<object>>>();

        public void Register(Messages message, Action<object> callback)
        {
            lock (colleagues)
            {
                if (!colleagues.TryGetValue(message, out List<Action<object>> callbacks))
                    colleagues[message] = callbacks = new List<Action<object>>();
                // No duplicate check, so a callback registered twice runs twice.
                callbacks.Add(callback);
            }
        }

        public void NotifyColleagues(Messages message, object args)
        {
            List<Action<object>> callbacks;
            lock (colleagues)
            {
                if (!colleagues.TryGetValue(message, out callbacks))
                    return;
                // Copying under the lock and calling outside it lets callbacks register without
                // deadlock; registrations made during a round wait for the next one. A throwing
                // callback stops the rest.
                callbacks = callbacks.ToList();
            }
            foreach (Action<object> callback in callbacks)
                callback(args);
        }
    }
}
