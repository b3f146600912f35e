using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Jallalio.ComponentModel;

#nullable enable

namespace Jallalio
{
	public static class Prop
	{
		/// <summary>
		/// Create a property that supports an asynchronous initializer.
		/// </summary>
		public static Prop<T> Create<T>(Func<Task<T>>? set)
		{
			return new Prop<T>(set);
		}


		/// <summary>
		/// Create a cachable property backed by a synchronous initializer.
		/// </summary>
		public static Prop<T> Create<T>(Func<T> set)
		{
			return Create<T>(() => Task.Run(set));
		}


		/// <summary>
		/// Create a property where the value must be set explicitly before getting.
		/// </summary>
		public static Prop<T> Create<T>()
		{
			return new Prop<T>(null);
		}
	}

	public class P<T> : NotifyPropertyChangedObject
	{
		private T? InternalValue { get; set; }

		public T? Value
		{
			get => InternalValue;
			set
			{
				if (!Equals(InternalValue, value))
				{
					InternalValue = value;

					NotifyPropertyChanged(nameof(Value));
				}
			}
		}
	}

	[DebuggerDisplay("(Prop<T>) {InternalValue}")]
	public class Prop<T> : NotifyPropertyChangedObject, IDisposable
	{
		/// <summary>
		/// Backing value, explicitly set OR refreshed by its getter method.
		/// </summary>
		private T? InternalValue { get; set; }


		/// <summary>
		/// Getter for the backing value.
		/// </summary>
		/// <value>The refresh value.</value>
		private Func<Task<T>>? RefreshValue { get; set; }


		private SemaphoreSlim Semaphore { get; } = new(1, 1);


		/// <summary>
		/// The failure of the last background load, until a read of Value rethrows it.
		/// </summary>
		private ExceptionDispatchInfo? Failure { get; set; }


		internal Prop(Func<Task<T>>? refreshValue)
		{
			InternalValue = default;
			RefreshValue = refreshValue;
		}

		/// <summary>
		/// Sets the refresh method.
		/// </summary>
		/// <param name="refreshValue">Refresh value.</param>
		public void SetRefresh(Func<Task<T>>? refreshValue)
		{
			RefreshValue = refreshValue;
		}

		void IDisposable.Dispose()
		{
			Semaphore.Dispose();
			if (InternalValue is IDisposable value)
			{
				InternalValue = default;
				value.Dispose();
			}
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// For a non-nullable value type T this is always true, so the getter never starts a load.
		/// </summary>
		public bool HasValue => InternalValue is not null;

		/// <summary>
		/// Invalidates this instance.
		/// </summary>
		public void Invalidate()
		{
			NotifyPropertyChanged(nameof(Value));
		}
		/// <summary>
		/// This will refresh the backing value
		/// </summary>
		public void Reset()
		{
			// Setting default disposes the old value and lets the next read load it again.
			Value = default;
		}

		/// <summary>
		/// True if currently busy.
		/// </summary>

		public bool IsBusy => Semaphore.CurrentCount is 0;


		public T? Value
		{
			get
			{
				// Reading a null value starts at most one background load, since Wait(0) never
				// blocks, and returns the current value at once; the loaded value arrives later
				// through the Value change notification.
				if (InternalValue is null)
				{
					// A failed load is rethrown to the next reader, once; the read after that loads
					// again.
					if (Failure is { } failure)
					{
						Failure = null;
						failure.Throw();
					}
					// If RefreshValue != null AND can enter semaphore.
					if (RefreshValue != null && Semaphore.Wait(0))
					{
						NotifyPropertyChanged(nameof(IsBusy));
						Task.Run(async () =>
						{
							try
							{
								// RefreshValue is read again because SetRefresh may have replaced
								// it; a null delegate leaves the value unchanged.
								if (RefreshValue?.Invoke() is { } refreshing)
									Value = await refreshing;
							}
							catch (Exception e)
							{
								// Nothing awaits this task, so the failure is kept for the next read.
								Failure = ExceptionDispatchInfo.Capture(e);
							}
							finally
							{
								// Released before the notification so IsBusy handlers already read
								// false.
								Semaphore.Release();
								NotifyPropertyChanged(nameof(IsBusy));
							}
						});
					}
				}
				return InternalValue;
			}
			set
			{
				if (!Comparer.Equals(value, InternalValue))
				{
					var hadValue = HasValue;
					// The replaced value is disposed, so a caller must not keep using it.
					if (InternalValue is IDisposable disposing)
						disposing.Dispose();
					InternalValue = value;
					NotifyPropertyChanged(nameof(Value));
					if (hadValue != HasValue)
						NotifyPropertyChanged(nameof(HasValue));
				}
			}
		}

		private static readonly EqualityComparer<T> Comparer = EqualityComparer<T>.Default;
	}
}
