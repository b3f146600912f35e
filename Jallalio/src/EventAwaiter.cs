/*
 * Awaits one raise of an event: attach Subscription, then await Task, which completes with the
 * first event's args, and later raises are ignored by TrySetResult.
 */
namespace Jallalio;

public class EventAwaiter<TEventArgs> where TEventArgs : EventArgs
{
	private TaskCompletionSource<TEventArgs> TaskCompletionSource { get; } = new();

	public Task<TEventArgs> Task => this.TaskCompletionSource.Task;

	public EventHandler<TEventArgs> Subscription => (_, args) => this.TaskCompletionSource.TrySetResult(args);
}
