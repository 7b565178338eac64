// Stand-in for the RSG promise library (RSG.Promise<T>): a promise of a value that settles once,
// synchronously, and runs its callbacks in the order they were added; a callback added after it
// settled runs at once. Written from the chains in src/SpitfireApi.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    public interface IPromise<T>
    {
        IPromise<T> Then(Action<T> onResolved);
        IPromise<TOut> Then<TOut>(Func<T, TOut> onResolved);
        IPromise<TOut> Then<TOut>(Func<T, IPromise<TOut>> onResolved);
        IPromise Then(Func<T, IPromise> onResolved);
        IPromise<T> Catch(Action<Exception> onRejected);
        void Done(Action<T> onResolved);
        void Done();
    }

    public class Promise<T> : IPromise<T>
    {
        private bool m_settled;
        private T m_value;
        private Exception m_error;
        private readonly List<KeyValuePair<Action<T>, Action<Exception>>> m_callbacks =
            new List<KeyValuePair<Action<T>, Action<Exception>>>();

        public void Resolve(T value)
        {
            Settle(value, null);
        }

        public void Reject(Exception error)
        {
            Settle(default(T), error);
        }

        /// <summary>
        /// There is no check for a promise that has already settled: a second Resolve or Reject
        /// just replaces the value or error, whereas RSG throws when a settled promise is settled
        /// again.
        /// </summary>
        private void Settle(T value, Exception error)
        {
            m_settled = true;
            m_value = value;
            m_error = error;
            List<KeyValuePair<Action<T>, Action<Exception>>> callbacks = m_callbacks.ToList();
            m_callbacks.Clear();
            foreach (KeyValuePair<Action<T>, Action<Exception>> callback in callbacks)
            {
                Run(callback.Key, callback.Value);
            }
        }

        private void OnSettled(Action<T> onResolved, Action<Exception> onRejected)
        {
            if (m_settled)
            {
                Run(onResolved, onRejected);
            }
            else
            {
                m_callbacks.Add(new KeyValuePair<Action<T>, Action<Exception>>(onResolved, onRejected));
            }
        }

        private void Run(Action<T> onResolved, Action<Exception> onRejected)
        {
            if (m_error == null)
            {
                onResolved(m_value);
            }
            else
            {
                onRejected(m_error);
            }
        }

        /// <summary>
        /// The returned promise resolves with this promise's value once the action has run.
        /// </summary>
        public IPromise<T> Then(Action<T> onResolved)
        {
            return Then(value =>
            {
                onResolved(value);
                return value;
            });
        }

        public IPromise<TOut> Then<TOut>(Func<T, TOut> onResolved)
        {
            Promise<TOut> result = new Promise<TOut>();
            OnSettled(value =>
            {
                TOut output;
                try
                {
                    output = onResolved(value);
                }
                catch (Exception error)
                {
                    result.Reject(error);
                    return;
                }
                result.Resolve(output);
            }, result.Reject);
            return result;
        }

        public IPromise<TOut> Then<TOut>(Func<T, IPromise<TOut>> onResolved)
        {
            Promise<TOut> result = new Promise<TOut>();
            Then(value => { onResolved(value).Then(result.Resolve).Catch(result.Reject); }).Catch(result.Reject);
            return result;
        }

        public IPromise Then(Func<T, IPromise> onResolved)
        {
            Promise result = new Promise();
            Then(value => { onResolved(value).Then(result.Resolve).Catch(result.Reject); }).Catch(result.Reject);
            return result;
        }

        /// <summary>
        /// Handles a rejection: the returned promise resolves (with default(T) after a rejection),
        /// so the chain goes on.
        /// </summary>
        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            Promise<T> result = new Promise<T>();
            OnSettled(result.Resolve, error =>
            {
                try
                {
                    onRejected(error);
                }
                catch (Exception handlerError)
                {
                    result.Reject(handlerError);
                    return;
                }
                result.Resolve(default(T));
            });
            return result;
        }

        public void Done(Action<T> onResolved)
        {
            Then(onResolved).Done();
        }

        /// <summary>
        /// Ends the chain: a rejection that reaches here unhandled is logged as an error.
        /// </summary>
        public void Done()
        {
            // An unhandled rejection is only logged through Unity here; RSG instead raises its
            // static Promise.UnhandledException event.
            OnSettled(value => { }, error => UnityEngine.Debug.LogError("Unhandled promise rejection: " + error));
        }

        public static IPromise<T> Resolved(T value)
        {
            Promise<T> promise = new Promise<T>();
            promise.Resolve(value);
            return promise;
        }

        public static IPromise<T> Rejected(Exception error)
        {
            Promise<T> promise = new Promise<T>();
            promise.Reject(error);
            return promise;
        }

        /// <summary>
        /// Resolves with every value in order once all have resolved; rejects at the first rejection.
        /// </summary>
        public static IPromise<IEnumerable<T>> All(IEnumerable<IPromise<T>> promises)
        {
            List<IPromise<T>> pending = promises.ToList();
            T[] values = new T[pending.Count];
            int remaining = pending.Count;
            Promise<IEnumerable<T>> result = new Promise<IEnumerable<T>>();
            if (remaining == 0)
            {
                result.Resolve(values);
            }
            for (int i = 0; i < pending.Count; i++)
            {
                int index = i;
                pending[i].Then(value =>
                {
                    values[index] = value;
                    remaining--;
                    if (remaining == 0)
                    {
                        result.Resolve(values);
                    }
                }).Catch(error =>
                {
                    if (!result.m_settled)
                    {
                        result.Reject(error);
                    }
                });
            }
            return result;
        }
    }
}
