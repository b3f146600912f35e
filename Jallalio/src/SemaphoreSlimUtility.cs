/*
 * Awaits a SemaphoreSlim and returns a disposable token that releases it once. The struct is boxed
 * when returned as IDisposable, so every Dispose through that reference reaches the same instance,
 * and its lock-guarded clearing of the field makes later calls do nothing.
 */
namespace Jallalio;

public static class SemaphoreSlimUtility
{
    public static async Task<IDisposable> ObtainAsync(this SemaphoreSlim @this)
    {
        // With no timeout this waits until the semaphore is free, so the token always holds it.
        if(await @this.WaitAsync(Timeout.Infinite)) {
            return new ObtainedToken(@this);
        }

        return null;
    }

    private struct ObtainedToken : IDisposable
    {
        private readonly object @lock;
        private SemaphoreSlim SemaphoreSlim { get; set; }

        public ObtainedToken(SemaphoreSlim semaphoreSlim)
        {
            @lock = new object();
            SemaphoreSlim = semaphoreSlim;
        }

        public void Dispose()
        {
            lock(@lock) {
                var semaphoreSlim = SemaphoreSlim;
                SemaphoreSlim = null;
                semaphoreSlim?.Release();
            }

            GC.SuppressFinalize(this);
        }
    }
}
