// Stand-in for the RSG promise library (RSG.Promise): a promise without a value, carried by a
// Promise<object> so it settles and chains the same way.
using System;

namespace RSG
{
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Then(Func<IPromise> onResolved);
        IPromise Catch(Action<Exception> onRejected);
        void Done(Action onResolved);
        void Done();
    }

    public class Promise : IPromise
    {
        private readonly IPromise<object> m_inner;
        private readonly Promise<object> m_pending;

        public Promise()
        {
            m_pending = new Promise<object>();
            m_inner = m_pending;
        }

        private Promise(IPromise<object> inner)
        {
            m_inner = inner;
        }

        public void Resolve()
        {
            m_pending.Resolve(null);
        }

        public void Reject(Exception error)
        {
            m_pending.Reject(error);
        }

        public IPromise Then(Action onResolved)
        {
            return new Promise(m_inner.Then(value => onResolved()));
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            Promise result = new Promise();
            Then(() => { onResolved().Then(result.Resolve).Catch(result.Reject); }).Catch(result.Reject);
            return result;
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            return new Promise(m_inner.Catch(onRejected));
        }

        public void Done(Action onResolved)
        {
            Then(onResolved).Done();
        }

        public void Done()
        {
            // This goes through Promise<object>.Done, so an unhandled rejection is logged through
            // Unity rather than raised as RSG's UnhandledException event.
            m_inner.Done();
        }

        public static IPromise Resolved()
        {
            Promise promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public static IPromise Rejected(Exception error)
        {
            Promise promise = new Promise();
            promise.Reject(error);
            return promise;
        }
    }
}
