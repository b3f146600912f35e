namespace Jallalio;

public static class TaskUtility
{
    /// <summary>
    /// Starts the task only if it has not been started yet; any other status leaves it untouched.
    /// </summary>
    public static void FireAndForget(this Task @this)
    {
        if (@this.Status is TaskStatus.Created)
            @this.Start();
    }

    private static T Echo<T>(this T @this) => @this;
}
