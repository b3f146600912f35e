using System.Threading;
using System.Threading.Tasks;

namespace Jallalio;

public class AsyncManualResetEvent
{
    private volatile TaskCompletionSource<Void> _tcs = new TaskCompletionSource<Void>();

    public AsyncManualResetEvent()
    {
    }

    public Task WaitAsync()
    {
        return _tcs.Task;
    }

    public void Set()
    {
        var tcs = _tcs;
        // Completes the task on a thread-pool thread, so continuations of waiters do not run
        // inline on the caller.
        Task.Factory.StartNew(o => ((TaskCompletionSource<Void>)o).TrySetResult(Void.Value), tcs, CancellationToken.None, TaskCreationOptions.PreferFairness, TaskScheduler.Default);
        tcs.Task.Wait(); // NOTE: This is important, because it ensures the waiting threads are unblocked by the thread pool threads and not by the setting thread.
    }

    public void Reset()
    {
        while (true) {
            var tcs = _tcs;
            // Only a completed source is replaced, and the compare-exchange retries when another
            // thread swapped it first.
            if (!tcs.Task.IsCompleted || Interlocked.CompareExchange(ref _tcs, new TaskCompletionSource<Void>(), tcs) == tcs)
                return;
        }
    }
}
