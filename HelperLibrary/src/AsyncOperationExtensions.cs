/*
 * Turns a Windows Runtime IAsyncOperation into an awaitable Task by settling a
 * TaskCompletionSource from the operation's Completed callback, according to its final status.
 */
using System.Threading.Tasks;
using Windows.Foundation;

namespace HelperLibrary
{
    public static class AsyncOperationExtensions
    {
        public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> operation)
        {
            var tcs = new TaskCompletionSource<TResult>();
            operation.Completed += (IAsyncOperation<TResult> asyncOperation, AsyncStatus _) =>
            {
                // Only the three final statuses are matched; on Error the operation's ErrorCode
                // exception becomes the task's fault.
                switch (asyncOperation.Status)
                {
                    case AsyncStatus.Completed:
                        tcs.TrySetResult(operation.GetResults());
                        break;

                    case AsyncStatus.Error:
                        tcs.TrySetException(asyncOperation.ErrorCode);
                        break;

                    case AsyncStatus.Canceled:
                        tcs.SetCanceled();
                        break;
                }
            };
            return tcs.Task;
        }
    }
}
