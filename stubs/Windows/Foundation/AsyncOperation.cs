// Stand-in for the WinRT Windows.Foundation async types that HelperLibrary calls; an operation
// completes at once or on a thread-pool thread, and a handler set on a finished operation runs
// immediately.
using System;
using System.Threading.Tasks;

namespace Windows.Foundation
{
    /// <summary>
    /// State of an asynchronous operation.
    /// </summary>
    public enum AsyncStatus
    {
        Started,
        Completed,
        Canceled,
        Error
    }

    /// <summary>
    /// Called once when an operation reaches its final state.
    /// </summary>
    public delegate void AsyncOperationCompletedHandler<TResult>(IAsyncOperation<TResult> asyncInfo, AsyncStatus asyncStatus);

    /// <summary>
    /// An asynchronous operation that yields a result of type TResult.
    /// </summary>
    public interface IAsyncOperation<TResult>
    {
        /// <summary>
        /// Can be set once; runs at once when the operation has already finished.
        /// </summary>
        AsyncOperationCompletedHandler<TResult> Completed { get; set; }

        AsyncStatus Status { get; }

        /// <summary>
        /// The failure when Status is Error, otherwise null.
        /// </summary>
        Exception ErrorCode { get; }

        /// <summary>
        /// The result of a completed operation; throws the failure of an operation in error.
        /// </summary>
        TResult GetResults();
    }

    /// <summary>
    /// Event handler with a typed sender.
    /// </summary>
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    /// <summary>
    /// The one implementation of IAsyncOperation in the stand-in: either completed with its result
    /// when it is handed out, or run on a thread-pool thread and completed (or in error) later.
    /// </summary>
    internal sealed class AsyncOperation<TResult> : IAsyncOperation<TResult>
    {
        private readonly object mLock = new object();
        private AsyncStatus mStatus = AsyncStatus.Started;
        private TResult mResult;
        private Exception mError;
        private AsyncOperationCompletedHandler<TResult> mCompleted;

        internal static AsyncOperation<TResult> FromResult(TResult result)
        {
            var operation = new AsyncOperation<TResult>();
            operation.Finish(AsyncStatus.Completed, result, null);
            return operation;
        }

        /// <summary>
        /// Completes with what work returns, or ends in error with what it throws.
        /// </summary>
        internal static AsyncOperation<TResult> Run(Func<TResult> work)
        {
            var operation = new AsyncOperation<TResult>();
            Task.Run(() =>
            {
                TResult result;
                try
                {
                    result = work();
                }
                catch (Exception ex)
                {
                    operation.Finish(AsyncStatus.Error, default(TResult), ex);
                    return;
                }
                operation.Finish(AsyncStatus.Completed, result, null);
            });
            return operation;
        }

        private void Finish(AsyncStatus status, TResult result, Exception error)
        {
            AsyncOperationCompletedHandler<TResult> handler;
            lock (mLock)
            {
                mStatus = status;
                mResult = result;
                mError = error;
                handler = mCompleted;
            }
            handler?.Invoke(this, status);
        }

        public AsyncOperationCompletedHandler<TResult> Completed
        {
            get
            {
                lock (mLock)
                {
                    return mCompleted;
                }
            }
            set
            {
                AsyncStatus status;
                lock (mLock)
                {
                    mCompleted = value;
                    status = mStatus;
                }
                if (status != AsyncStatus.Started)
                    value?.Invoke(this, status);
            }
        }

        public AsyncStatus Status
        {
            get
            {
                lock (mLock)
                {
                    return mStatus;
                }
            }
        }

        public Exception ErrorCode
        {
            get
            {
                lock (mLock)
                {
                    return mError;
                }
            }
        }

        public TResult GetResults()
        {
            lock (mLock)
            {
                if (mStatus == AsyncStatus.Error)
                    throw mError;
                return mResult;
            }
        }
    }
}
