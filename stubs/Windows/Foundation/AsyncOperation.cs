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
    /// The one implementation of IAsyncOperation in the stand-in: every operation here is already
    /// completed with its result when it is handed out.
    /// </summary>
    internal sealed class AsyncOperation<TResult> : IAsyncOperation<TResult>
    {
        private readonly TResult mResult;
        private AsyncOperationCompletedHandler<TResult> mCompleted;

        private AsyncOperation(TResult result)
        {
            mResult = result;
        }

        internal static AsyncOperation<TResult> FromResult(TResult result)
        {
            return new AsyncOperation<TResult>(result);
        }

        public AsyncOperationCompletedHandler<TResult> Completed
        {
            get { return mCompleted; }
            set
            {
                mCompleted = value;
                value?.Invoke(this, AsyncStatus.Completed);
            }
        }

        public AsyncStatus Status => AsyncStatus.Completed;

        public Exception ErrorCode => null;

        public TResult GetResults()
        {
            return mResult;
        }
    }
}
