using System;

namespace Jallalio
{
	/// <summary>
	/// Provides static access to .NET instances. Multiple namespaces dedicated to "Static[T]" will resolve to the same address space.
	/// </summary>
	public static class Static<T>
		where T : class, new()
	{
		private static Locked<T> Instance => Cache.Value;


		public static void Init(Func<T>? value)
		{
			Default = value;
			Cache.ResetValue();
		}


		public static TResult Do<TResult>(Func<T, TResult> method)
			=> Instance.WithLock(method);

		public static void Do(Action<T> method)
			=> Instance.WithLock(method);


		private static Func<T>? Default { get; set; } = default;

		private static AutoLock<Locked<T>> Cache { get; } = new AutoLockExecutionAndPublication<Locked<T>>(() =>
		{
			// The finally clears Default even when the factory throws, so a factory serves one
			// build; a later build without a new Init uses Locked.Create<T>().
			try
			{
				return (Default is null ? default : Default.X(o => Jallalio.Locked.Create(o)))
					?? Jallalio.Locked.Create<T>();
			}
			finally
			{
				Default = default;
			}
		});
	}

	/// <summary>
	/// Provides access to an instance of type T for scope TScope.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <typeparam name="TScope"></typeparam>
	public static class Static<T, TScope>
		where T : new()
	{
		public static T Instance { get; } = new T();
	}
}
