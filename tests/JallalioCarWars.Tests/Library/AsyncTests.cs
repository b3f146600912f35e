/*
 * Exercises the retry, rate-limit, reset-event, semaphore, disposable-token, event-awaiter and
 * named-mutex helpers. The timing tests depend on wall-clock delays, so their bounds sit a little
 * under the nominal window.
 */
using System.Diagnostics;

namespace Jallalio.CarWars.Tests.Library;

// async and concurrency primitives
public class AsyncTests
{
    [Fact]
    public void RetryStopsAtTheFirstSuccessOrAfterMaxAttempts()
    {
        var calls = 0;
        // The first two calls throw; Retry.Method swallows those failures and returns the third
        // call's result.
        Assert.Equal("ok", Retry.Method(() => ++calls < 3 ? throw new IOException() : "ok"));
        Assert.Equal(3, calls);
        calls = 0;
        // With a limit of 4, the exception from the fourth failure reaches the caller.
        Assert.Throws<IOException>(() => Retry.Method<int>(() => { calls++; throw new IOException(); }, 4));
        Assert.Equal(4, calls);
        var seen = new List<(int, int)>();
        // The (attempt, max) overload retries while the delegate returns false; without a limit it
        // runs attempts 1 to 3 and then returns false.
        Assert.False(Retry.Method((attempt, max) => { seen.Add((attempt, max)); return false; }));
        Assert.Equal(new[] { (1, 3), (2, 3), (3, 3) }, seen);
    }

    [Fact]
    public async Task RateLimiterWaitsOutTheWindow()
    {
        // "2/00:00:00.3" means two calls per 0.3 s window, and ToString writes the TimeSpan in
        // full.
        var limiter = RateLimiter.Parse("2/00:00:00.3");
        Assert.Equal("2/00:00:00.3000000", limiter.ToString());
        Assert.Throws<ArgumentException>(() => RateLimiter.Parse("/00:00:01"));
        var watch = Stopwatch.StartNew();
        // The first two calls fit in the window, so they complete without waiting.
        Assert.True(limiter.WaitAsync().IsCompleted);
        Assert.True(limiter.WaitAsync().IsCompleted);
        var third = limiter.WaitAsync();
        var fourth = limiter.WaitAsync();
        var fifth = limiter.WaitAsync();
        await Task.WhenAll(third, fourth);
        // 280 rather than 300 ms leaves room for timer granularity.
        Assert.True(watch.ElapsedMilliseconds >= 280);
        await fifth;    // the third and fourth went at the end of the window, so the fifth waits a window more
        Assert.True(watch.ElapsedMilliseconds >= 580);
    }

    [Fact]
    public async Task EventsSemaphoresAndTokens()
    {
        var reset = new AsyncManualResetEvent();
        // Waiters stay pending until Set; after Reset, new waits pend again.
        var waiting = reset.WaitAsync();
        Assert.False(waiting.IsCompleted);
        reset.Set();
        await waiting;
        reset.Reset();
        Assert.False(reset.WaitAsync().IsCompleted);

        var semaphore = new SemaphoreSlim(1, 1);
        Task<IDisposable> next;
        // ObtainAsync gives an IDisposable that releases on dispose; with a count of 1, the second
        // obtain waits until this block ends.
        using (var held = await semaphore.ObtainAsync())
        {
            Assert.NotNull(held);
            next = semaphore.ObtainAsync();
            Assert.False(next.IsCompleted);
        }
        using (var second = await next)
            Assert.NotNull(second);
        // Both holds are released, so the count is back to 1.
        Assert.Equal(1, semaphore.CurrentCount);

        var log = new List<string>();
        // The state overload runs the start action at once and the stop action on dispose; the
        // factory overload passes its value to the dispose action.
        using (DisposableToken.Create("car", o => log.Add($"start {o}"), o => log.Add($"stop {o}")))
            log.Add("body");
        using (DisposableToken.Create(() => "made", o => log.Add($"dispose {o}")))
            log.Add("body");
        Assert.Equal(new[] { "start car", "body", "stop car", "body", "dispose made" }, log);

        var awaiter = new EventAwaiter<EventArgs>();
        // Invoking the Subscription handler completes Task with the event args it was given.
        EventHandler<EventArgs> handler = awaiter.Subscription;
        handler(this, EventArgs.Empty);
        Assert.Same(EventArgs.Empty, await awaiter.Task);

        using (var mutex = DisposableMutex.Obtain("jallalio-test"))
            Assert.NotNull(mutex);
    }
}
