using System.Runtime.InteropServices;

namespace Jallalio;

/// <summary>
/// Class to assist in keeping a Windows system awake while the object is live.
/// See the SetThreadExecutionState API:
/// https://docs.microsoft.com/en-us/windows/win32/api/winbase/nf-winbase-setthreadexecutionstate
/// </summary>
public struct KeepAwake : IDisposable
{
    /// <summary>
    /// The lock object is created per instance; copies of this struct share the same reference.
    /// </summary>
    private readonly object @lock;
    /// <summary>
    /// Inform the OS that the application needs the system to stay awake until disposed.
    /// </summary>
    public KeepAwake()
    {
        @lock = new();

        // Every other platform skips the call, so construction there does nothing beyond
        // allocating the lock.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // SetThreadExecutionState applies to the calling thread, so the state lasts only while
            // that thread lives or until it is reset.
            Interop.Start();
        }
    }

    /// <summary>
    /// Currently has no effect.
    /// </summary>
    public void Nudge()
    {
    }

    /// <summary>
    /// Implementation of Dispose Pattern, this is the standard way of cleaning up for IDisposable
    /// </summary>
    public void Dispose()
    {
        // Stop resets the execution state to continuous alone, which drops the system-required and
        // away-mode requests made by Start.
        lock (@lock)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                Interop.Stop();
            }
        }

        // The struct has no finalizer.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Sub-class to hide Windows API PInvoke away from the surface of KeepAwake
    /// </summary>
    private static class Interop
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern ThreadExecutionState SetThreadExecutionState(ThreadExecutionState esFlags);

        /// <summary>
        /// This value is a combination of flags to inform the OS to prevent sleep,
        /// using away mode where it is available.
        /// </summary>
        public static void Start() => SetThreadExecutionState(ThreadExecutionState.KeepAwake);

        /// <summary>
        /// This bit-state will tell Windows to resume using the default modern standby / hibernation behavior on the system
        /// </summary>
        public static void Stop() => SetThreadExecutionState(ThreadExecutionState.CONTINUOUS);

        /// <summary>
        /// Values follow the Windows ES_* flags. CONTINUOUS keeps the state in place until it is
        /// called again.
        /// </summary>
        [Flags]
        public enum ThreadExecutionState : uint
        {
            CONTINUOUS = 0x80000000u,
            AWAYMODE_REQUIRED = 0x00000040u,
            DISPLAY_REQUIRED = 0x00000002u,
            SYSTEM_REQUIRED = 0x00000001u,
            /// <summary>
            /// Display sleep is still allowed, because DISPLAY_REQUIRED is not included.
            /// </summary>
            KeepAwake = CONTINUOUS | AWAYMODE_REQUIRED | SYSTEM_REQUIRED,
            DoNotKeepAwake = CONTINUOUS
        }
    }
}
