/*
 * Holds a named Mutex for the length of a using scope. Creation waits up to seven seconds, an
 * abandoned mutex still counts as acquired, and Dispose releases and closes the handle.
 */
namespace Jallalio;

public readonly struct DisposableMutex : IDisposable 
{
    private static readonly TimeSpan MUTEX_TIMEOUT = TimeSpan.FromSeconds(7);

    private Mutex Mutex { get; }

    private DisposableMutex(string name)
    {
	    Mutex = CreateInternal(name);
    }

    private static Mutex CreateInternal(string name)
    {
	    var mutex = new Mutex(false, name);
	    try {
		    if (mutex.WaitOne(MUTEX_TIMEOUT)) {
			    return mutex;
		    }
		    // On timeout the handle is closed before throwing, so a failed Obtain owns nothing.
		    mutex.Dispose();
		    throw new Exception($"{nameof(DisposableMutex)} timeout ({MUTEX_TIMEOUT}) obtaining mutex.");
	    } catch (AbandonedMutexException) {
		    return mutex;
	    }
    }

    public static DisposableMutex? Obtain(string name = null)
    {
        return new DisposableMutex(name ?? "__default").DefaultIf(o => o.Mutex == null);
    }

    public void Dispose()
    {
        var mutex = Mutex;
        // A default instance has no Mutex and does nothing here; ReleaseMutex must run on the
        // thread that acquired it.
        if (mutex != null) {
            mutex.ReleaseMutex();
            mutex.Dispose();
        }
        GC.SuppressFinalize(this);
    }
}
