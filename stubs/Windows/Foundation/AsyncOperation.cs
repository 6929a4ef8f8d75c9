// Stand-in for the WinRT Windows.Foundation async types that HelperLibrary calls; operations
// here complete at once, and a handler set on a completed operation runs immediately.
using System;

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
    /// The one implementation of IAsyncOperation in the stand-in. It starts in Started and moves
    /// to Completed through Complete; FromResult gives an operation that is already done.
    /// </summary>
    internal sealed class AsyncOperation<TResult> : IAsyncOperation<TResult>
    {
        private readonly object mLock = new object();
        private AsyncOperationCompletedHandler<TResult> mCompleted;
        private AsyncStatus mStatus = AsyncStatus.Started;
        private TResult mResult;
        private Exception mError;

        internal static AsyncOperation<TResult> FromResult(TResult result)
        {
            var operation = new AsyncOperation<TResult>();
            operation.Complete(result);
            return operation;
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
                    if (mCompleted != null)
                        throw new InvalidOperationException("The Completed handler can only be set once.");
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
                switch (mStatus)
                {
                    case AsyncStatus.Completed:
                        return mResult;
                    case AsyncStatus.Error:
                        throw mError;
                    default:
                        throw new InvalidOperationException($"The operation has no results (status {mStatus}).");
                }
            }
        }

        /// <summary>
        /// Finishes the operation with a result and runs the Completed handler if one is set.
        /// </summary>
        internal void Complete(TResult result)
        {
            AsyncOperationCompletedHandler<TResult> handler;
            lock (mLock)
            {
                if (mStatus != AsyncStatus.Started)
                    throw new InvalidOperationException("The operation has already finished.");
                mResult = result;
                mStatus = AsyncStatus.Completed;
                handler = mCompleted;
            }

            handler?.Invoke(this, AsyncStatus.Completed);
        }
    }
}
