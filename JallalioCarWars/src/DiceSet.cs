/*
 * Packs up to sixteen six-sided dice into one ulong, four bits per die: the low three bits hold
 * the face and the fourth marks the die for rerolling, with die 0 in the lowest nibble. An empty
 * slot is stored as the reroll bit with a zero face, so it still counts as a die, while an
 * all-zero nibble ends the set. Every operation returns a new value: callers flag dice, then Roll
 * or enumerate SampleSpace to fill the flagged positions, which also clears their flags. Sort and
 * ReRollOptions use static caches, and the reroll-option cache is prebuilt only for five-slot
 * sets.
 */
using System.Linq;
using Jallalio.CarWars;

namespace Jallalio.CarWars
{
	/// <summary>
	/// Represents a set of six-sided dice, each with an optional reroll flag, packed into a single value.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("({this.GetType().ToString(),nq}) {this.ToString(),nq}")]
	public readonly struct DiceSet
		: System.Collections.Generic.IEnumerable<Die>, System.IComparable<DiceSet>, System.IEquatable<DiceSet>
	{
		/// <summary>
		/// Nibble i (bits 4i to 4i+3) holds die i; default(DiceSet) is 0 and so holds no dice.
		/// </summary>
		private readonly ulong Value;

		private DiceSet(ulong value) => Value = value;
		/// <summary>
		/// Each default die becomes 0x8 through ToByte, so Empty(3) packs to 0x888 and has Count 3.
		/// </summary>
		public static DiceSet Empty(int count) => new DiceSet(Enumerable.Repeat<Die>(default, count));

		/// <summary>
		/// A default die maps to the reroll bit rather than 0, so an empty slot cannot end the set
		/// early.
		/// </summary>
		public DiceSet(System.Collections.Generic.IEnumerable<Die> dice) : this(dice.Select(o => ToByte(o))) { }
		public DiceSet(System.Collections.Generic.IEnumerable<byte> bits)
		{
			ulong value = 0UL;

			foreach(var item in bits.Indexed())
			{
				// Each byte is cut to four bits and shifted into place; a 0 byte still ends the
				// set for Raw and Count.
				value = value | ((ulong)(item.Value & Bit.Mask) << item.Index * Bit.Width);
			}
			Value = value;
		}

		// Sorted first by reroll flag
		private static DiceSet Sort(DiceSet value) => new DiceSet(value.Raw.OrderByDescending(o => (o & Bit.ReRoll)).ThenBy(o => (o & Bit.N)));
		private System.Collections.Generic.IEnumerable<byte> Raw
		{
			get
			{
				ulong line = Value;
				byte value;
				// Stops at the first all-zero nibble, which is why empty slots carry the reroll
				// bit.
				while (0 != (value = (byte)(Bit.Mask & line)))
				{
					yield return value;
					line >>= Bit.Width;
				}
			}
		}

		private static Die ToDie(byte @this)
		{
			return new Die((D6)(byte)(Bit.N & @this));
		}
		private static Die ToDieReRoll(byte @this)
		{
			if (@this.HasFlags(Bit.ReRoll))
				return default;
			return ToDie(@this);
		}
		/// <summary>
		/// The inverse of ToDie for ordinary faces; a default die becomes an empty slot flagged for
		/// reroll.
		/// </summary>
		private static byte ToByte(Die @this) => @this == default ? Bit.ReRoll : (byte)@this.Value;

		public System.Collections.Generic.IEnumerator<Die> GetEnumerator() => Raw.Select(o => ToDie(o)).GetEnumerator();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

		/// <summary>
		/// Floor of the base-16 logarithm plus one gives the index of the highest nonzero nibble
		/// plus one, e.g. 0x88 = 136, log16 ≈ 1.77, so Count is 2.
		/// </summary>
		public int Count => (Value == 0UL ? 0 : 1 + (int)(System.Math.Log(Value) / BitWidthLogFactor));

		public System.Collections.Generic.IEnumerable<int> ReRollIndicies
		{
			get
			{
				foreach(var o in Raw.Indexed())
				{
					if(o.Value.HasFlags(Bit.ReRoll))
						yield return o.Index;
				}
			}
		}
		public System.Collections.Generic.IEnumerable<Die> PreReroll
		{
			get
			{
				foreach(var o in Raw)
				{
					yield return ToDieReRoll(o);
				}
			}
		}
		public int RerollCount => Raw.Count(o => o.HasFlags(Bit.ReRoll));
		public bool IsEmpty => Raw.All(o => (o & Bit.N) == 0);
		public static System.Collections.Generic.IEnumerable<DiceSet> SampleSpace(int count, bool includeEmpty)
		{
			// new Die[1] adds a single default die, so each position may also be an empty slot.
			var all = includeEmpty ? Probability.CreateProbability(new Die[1].Concat(Die.Possibilites)) : AllOutcomeProbability;

			foreach (var item in all.SampleSpace(count))
			{
				yield return new DiceSet(item);
			}
		}
		/// <summary>
		/// Past the last die FirstOrDefault yields 0, so the result is false.
		/// </summary>
		public bool IsReRoll(int index) => Raw.Skip(index).FirstOrDefault().HasFlags(Bit.ReRoll);
		public bool IsAllReRoll => Raw.All(o => o.HasFlags(Bit.ReRoll));
		public bool IsAnyReRoll => Raw.Any(o => o.HasFlags(Bit.ReRoll));
		public System.Collections.Generic.IEnumerable<DiceSet> SampleSpace()
		{
			var indicies = ReRollIndicies.ToArray();
			// When every die is flagged, the full sample space of that many dice is returned;
			// otherwise only the flagged positions vary.
			if (indicies.Length == this.Count)
				return SampleSpace(indicies.Length, false);
			return AllOutcomes(indicies);
		}
		private System.Collections.Generic.IEnumerable<DiceSet> AllOutcomes(int[] reRollIndicies)
		{
			// Clears the flags first; SetValue then overwrites each flagged position with an
			// outcome, leaving the other dice fixed.
			var cleared = this.SetNoneForReRoll();
			foreach (var outcome in AllOutcomeProbability.SampleSpace(reRollIndicies.Length))
			{
				var next = cleared;
				foreach (var item in outcome.Indexed())
				{
					next = next.SetValue(reRollIndicies[item.Index], item.Value);
				}
				yield return next;
			}
		}
		public DiceSet SetValue(int i, Die d)
		{
			ulong mask = (ulong)Bit.Mask << i * Bit.Width;

			// The OR sets the target nibble to 1111 and the AND keeps only d's bits there, so a
			// nibble of 0xB (face 3, flagged) set to 5 becomes 0x5 with its flag cleared.
			return new DiceSet((this.Value | mask) & (~mask | (ulong)(byte)d.Value << i * Bit.Width));
		}
		/// <summary>
		/// No range check: an index past the last die reads a zero nibble.
		/// </summary>
		public Die this[int index] => ToDie((byte)(Bit.N & (Value >> index * Bit.Width)));
		public DiceSet Clear()
		{
			return Empty(this.Count);
		}

		public DiceSet ToggleReRoll(int index)
		{
			// Out-of-range indices and empty slots return the set unchanged, so empty slots keep
			// their reroll bit.
			if (!index.IsBetween(0, this.Count, true, false))
				return this;
			byte value = (byte)(Bit.Mask & (Value >> index * Bit.Width));
			if ((value & Bit.N) == 0)
				return this;
			return new DiceSet(Value ^ ((ulong)Bit.ReRoll << index * Bit.Width));
		}
		public DiceSet Roll()
		{
			// SetValue clears each flag as it writes the new face.
			return ReRollIndicies.Aggregate(this, (dice, i) => dice.SetValue(i, Die.Roll()));
		}

		public DiceSet SetNonSixesForReRoll()
		{
			var result = SetNoneForReRoll();

			// Empty slots also match, but ToggleReRoll leaves them unchanged.
			foreach(var item in result.Indexed().Where(o => o.Value.Value != D6.Side6))
			{
				result = result.ToggleReRoll(item.Index);
			}
			return result;
		}
		public DiceSet SetAllForReRoll()
		{
			return new DiceSet(Raw.Select(o => (byte)(o | Bit.ReRoll)));
		}
		public DiceSet SetNoneForReRoll()
		{
			ulong value = Value;
			foreach (var i in Enumerable.Range(0, this.Count))
			{
				if(((value >> i * Bit.Width) & Bit.N) != 0)
					value &= ~((ulong)Bit.ReRoll<<(i * Bit.Width));
			}

			return new DiceSet(value);
		}
		public DiceSet Sort()
		{
			// The static Sort puts flagged dice first (empty slots lead them, having face 0), then
			// orders by ascending face.
			return Cache.Sorted.GetOrAdd(this, Sort);
		}
		public int RollTotal => Raw.Sum(o => o & Bit.N);
		/// <summary>
		/// The key is sorted with flags cleared; the dictionary indexer throws KeyNotFoundException
		/// for any set the Cache constructor did not add, i.e. anything other than five slots.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DiceSet> ReRollOptions => Cache.ReRollOptions[SetNoneForReRoll().Sort()];

		private System.Collections.Generic.IEnumerable<string> ToDiceStrings()
		{
			foreach (var value in Raw)
			{
				if (value.HasFlags(Bit.ReRoll))
				{
					var total = (byte)(value & Bit.N);
					if (total == 0)
						yield return "  -  ";
					else
						yield return $" ~{total}~ ";
				}
				else
				{
					// Unflagged values have no reroll bit, so the byte prints as the face itself.
					yield return $" [{value}] ";
				}
			}
		}

		public override string ToString()
		{
			return string.Join(" ", ToDiceStrings());
		}
		#region IComparable<DiceSet>
		/// <summary>
		/// Compares the packed values, so the highest-index die weighs most in the order.
		/// </summary>
		public int CompareTo(DiceSet other) => Value.CompareTo(other.Value);

		#endregion

		#region IEquatable<DiceSet>

		public bool Equals(DiceSet other) => Value.Equals(other.Value);
		public override bool Equals(object obj) => (obj is DiceSet value) && Equals(value);
		public override int GetHashCode() => Value.GetHashCode();

		public static bool operator >(DiceSet a, DiceSet b) => a.CompareTo(b) > 0;
		public static bool operator <(DiceSet a, DiceSet b) => a.CompareTo(b) < 0;
		public static bool operator >=(DiceSet a, DiceSet b) => a.CompareTo(b) >= 0;
		public static bool operator <=(DiceSet a, DiceSet b) => a.CompareTo(b) <= 0;
		public static bool operator ==(DiceSet a, DiceSet b) => a.Equals(b);
		public static bool operator !=(DiceSet a, DiceSet b) => !a.Equals(b);
		#endregion


		/// <summary>
		/// ln 2 × 4 = ln 16, the divisor that turns a natural log into a count of nibbles.
		/// </summary>
		private static readonly double BitWidthLogFactor = System.Math.Log(2) * Bit.Width;
		private static Probability<Die> AllOutcomeProbability { get; } = Probability.CreateProbability(Die.Possibilites);
		private static class Cache
		{
			public static System.Collections.Concurrent.ConcurrentDictionary<DiceSet, System.Collections.Generic.IEnumerable<DiceSet>> ReRollOptions { get; }
			public static System.Collections.Concurrent.ConcurrentDictionary<DiceSet, DiceSet> Sorted { get; }
			public static Probability<bool> BitProbability { get; }
			public static bool[][] BitSampleSpace { get; }
			static Cache()
			{
				static System.Collections.Generic.IEnumerable<DiceSet> CreateReRollOptions(DiceSet o)
				{
					// Each of the 32 masks empties the dice it marks; sorting then Distinct merges
					// masks that give the same set.
					return BitSampleSpace.Select(oo => new DiceSet(Enumerable.Zip(o, oo, (d, r) => r ? new Die() : d)).Sort()).Distinct().ToArray();
				}
				ReRollOptions = new System.Collections.Concurrent.ConcurrentDictionary<DiceSet, System.Collections.Generic.IEnumerable<DiceSet>>();
				Sorted = new System.Collections.Concurrent.ConcurrentDictionary<DiceSet, DiceSet>();
				BitProbability = Probability.Create(new[] { false, true });
				BitSampleSpace = BitProbability.SampleSpace(5).Select(o => o.ToArray()).ToArray();
				var none = Empty(5);

				// Sorted and BitSampleSpace must be assigned before this loop, since Sort and
				// CreateReRollOptions read them.
				foreach (var item in SampleSpace(5, true))
				{
					ReRollOptions.GetOrAdd(item.Sort(), CreateReRollOptions);
				}
				ReRollOptions.TryAdd(none, new[] { none });
			}
		}
		private static class Bit
		{
			public const int Width = 4;
			public const byte Mask = 0xF;
			/// <summary>
			/// Set on empty slots as well as on dice chosen for reroll.
			/// </summary>
			public const byte ReRoll = 1 << 3; // 0x8
			public const byte N = 0x7; // 3 bits
			public const byte Undefined = 0;
			public const byte N1 = 1;
			public const byte N2 = 2;
			public const byte N3 = 3;
			public const byte N4 = 4;
			public const byte N5 = 5;
			public const byte N6 = 6;
		}
	}
}
