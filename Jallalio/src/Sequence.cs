/*
 * Counters that move by one through Interlocked operations and return the new value. A counter
 * made without a seed starts at 0, so its first Next gives 1.
 */
using System.Diagnostics;
using System.Threading;

namespace Jallalio
{
	public static class Sequence
	{
		public static ISequence<int> CreateInt32()
			=> new Int32();
		public static ISequence<int> CreateInt32(int seed)
			=> new Int32(seed);

		public static ISequence<long> CreateInt64()
			=> new Int64();
		public static ISequence<long> CreateInt64(long seed)
			=> new Int64(seed);

		[DebuggerDisplay("({this.GetType().ToString(),nq}) {this.Value}")]
		public class Int32 : ISequence<int>
		{
			private int _sequence;
			public Int32()
			{
			}

			public Int32(int initialValue)
			{
				_sequence = initialValue;
			}


			public int Value => _sequence;


			public int Next()
			{
				// Wraps from int.MaxValue to int.MinValue rather than throwing.
				return Interlocked.Increment(ref _sequence);
			}

			public int Previous()
			{
				return Interlocked.Decrement(ref _sequence);
			}

			public override string ToString()
			{
				return Value.ToString();
			}
		}

		[DebuggerDisplay("({this.GetType().ToString(),nq}) {this.Value}")]
		public class Int64 : ISequence<long>
		{
			private long _sequence;
			public Int64() { }

			public Int64(long initialValue)
			{
				_sequence = initialValue;
			}

			/// <summary>
			/// Advances this same instance and returns it, so both x++ and ++x leave x holding the
			/// new value.
			/// </summary>
			public static Sequence.Int64 operator ++(Sequence.Int64 @this)
			{
				@this.Next();
				return @this;
			}

			public long Value => _sequence;

			public long Next()
			{
				return Interlocked.Increment(ref _sequence);
			}

			public long Previous()
			{
				return Interlocked.Decrement(ref _sequence);
			}

			public override string ToString()
			{
				return Value.ToString();
			}
		}
	}
}
