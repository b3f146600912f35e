/*
 * Wraps a string as an identifier typed by the kind of object it names, so ids of different kinds
 * cannot be mixed at compile time. Id<T> compares, hashes and orders by that string alone. The
 * static Id helper derives the string from a type's full name.
 */
using System;
using System.Runtime.CompilerServices;

namespace Jallalio
{
    /// <summary>
    /// Holds the helpers that turn a runtime type into an Id&lt;T&gt;.
    /// </summary>
    internal static class Id
    {
        /// <summary>
        /// Builds an Id from the type name relative to T's namespace. For example, type
        /// Jallalio.Units.Tank with T in namespace Jallalio gives "Units.Tank".
        /// </summary>
        public static Id<T> RelativeNamespace<T>(T value)
            where T : IId<T>
        {
            return RelativeNamespace<T>(value.GetType());
        }

        /// <summary>
        /// Strips T's own namespace plus a dot off the front of the type's full name. When
        /// SubstringAfter yields null, None is returned instead.
        /// </summary>
        public static Id<T> RelativeNamespace<T>(Type type)
            where T : IId<T>
        {
            var id = type.FullName.SubstringAfter(typeof(T).Namespace + ".");

            if (id == null)
                return Id<T>.None;

            // The string converts implicitly into Id<T> through the string conversion operator
            // below.
            return (id);
        }
    }
    /// <summary>
    /// Equality, hashing and ordering all depend only on Value, so two Ids built from equal strings
    /// are interchangeable. default(Id&lt;T&gt;), whose Value is null, equals None.
    /// </summary>
    public struct Id<T> : IEquatable<Id<T>>, IComparable<Id<T>>, IComparable where T : IId<T>
    {
        private Id(string value)
        {
            this.Value = value;
        }

        /// <summary>
        /// Copies the string of the object's own Id, so converting an object gives an Id equal to
        /// its Id property.
        /// </summary>
        private Id(T value)
        {
            this.Value = value.Id.Value;
        }

        public static Id<T> None { get; } = default;

        public string Value { get; }


        /// <summary>
        /// Returns null for None; otherwise passes the string and bytes on to
        /// ToMD5HashStringFromUTF8.
        /// </summary>
        public string ToMD5(int bytes)
        {
            if (this.Value == null)
                return null;

            return this.Value.ToMD5HashStringFromUTF8(bytes);
        }

        public static bool operator ==(Id<T> a, Id<T> b)
        {
            return a.Value == b.Value;
        }
        public static bool operator !=(Id<T> a, Id<T> b)
        {
            return a.Value != b.Value;
        }

        public static explicit operator string(Id<T> @this)
        {
            return @this.Value;
        }

        public static implicit operator Id<T>(string @this)
        {
            return new Id<T>(@this);
        }

        public static implicit operator Id<T>(T @this)
        {
            return new Id<T>(@this);
        }

        public override bool Equals(object obj)
        {
            if (obj is Id<T> id)
                return this.Value == id.Value;

            return false;
        }

        public override int GetHashCode()
        {
            // None hashes to 0, which keeps it usable as a dictionary key.
            return this.Value?.GetHashCode() ?? 0;
        }

        public bool Equals(Id<T> other)
        {
            return string.Equals(this.Value, other.Value);
        }

        public int CompareTo(Id<T> other)
        {
            // Ordinal order by character codes. A null Value (None) sorts before every non-null
            // value.
            return string.CompareOrdinal(this.Value, other.Value);
        }

        int IComparable.CompareTo(object obj)
        {
            if (obj is Id<T> id)
                return this.CompareTo(id);

            // Any other object, including null, reports this Id as the smaller one.
            return -1;
        }

        public override string ToString()
        {
            return this.Value;
        }
    }
}
