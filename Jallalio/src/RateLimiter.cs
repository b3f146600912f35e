using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Jallalio
{
	public class RateLimiter
	{
		private ConcurrentQueue<DateTime> History { get; } = new();

		public int RequestsPerInterval { get; }

		public TimeSpan Interval { get; }

		/// <exception cref="ArgumentException"></exception>
		public static RateLimiter Parse(string value)
		{
			ArgumentException.ThrowIfNullOrEmpty(value);

			var span = value.AsSpan();
			var slashOffset = span.IndexOf('/');

			// Expects count/timespan, such as "100/00:00:15"; a leading slash is rejected.
			if (slashOffset > 0
				&& int.TryParse(span.Slice(0, slashOffset), out var requestCount)
				&& TimeSpan.TryParse(span[(slashOffset + 1)..], out var interval))
				return new RateLimiter(requestCount, interval);

			throw new ArgumentException($"Bad throttle rate (\"{value}\") specified.  Use format {{requests per interval}}/{{interval time span}} (e.g., \"100/00:00:15\").");
		}


		/// <summary>
		/// Create a custom rate limit instance.
		/// </summary>
		/// <param name="requestsPerInterval">Number of requests per call to wait for this instance.</param>
		/// <param name="interval">Interval for which to limit requests.</param>
		public RateLimiter(int requestsPerInterval, TimeSpan interval)
		{
			RequestsPerInterval = requestsPerInterval;
			Interval = interval;
		}

		public async Task WaitAsync()
		{
			var now = DateTime.UtcNow;
			var wait = TimeSpan.Zero;

			// Once RequestsPerInterval entries are queued, the oldest is dropped; if it is younger
			// than Interval the caller waits out the rest, so with 2/00:00:10 a third call 4 s
			// after the first waits 6 s. Each caller queues the time it goes ahead, not the time it
			// called, so callers waiting at once are spaced out: a fifth call at 4 s goes 10 s
			// after the third.
			lock (History)
			{
				if (History.Count >= RequestsPerInterval
					&& History.TryDequeue(out var oldest)
					&& (now - oldest) is { } diff
					&& diff < Interval)
					wait = Interval - diff;
				History.Enqueue(now + wait);
			}
			await Task.Delay(wait);
		}

		public override string ToString() => $"{RequestsPerInterval}/{Interval}";
	}
}
