/*
 * Keeps a lookup of objects by their Id and of Ids by their Code, both built on first use from a
 * source supplied up front. Each map is a Lazy over a ConcurrentDictionary. Reading the code map
 * enumerates this cache, so the id map is always built before it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Jallalio
{
    public static class IdCache
    {
        public static IdCache<T> Create<T>(Func<IEnumerable<T>> source)
            where T : IId<T>
        {
            return new IdCache<T>(source);
        }

        public static IdCache<T> Create<T>(IEnumerable<T> source)
            where T : IId<T>
        {
            return new IdCache<T>(source);
        }
    }
    public class IdCache<T> : IEnumerable<T>
        where T : IId<T>
    {
        /// <summary>
        /// Built on first read. A duplicate Id in the source makes the ConcurrentDictionary
        /// constructor throw, and Lazy rethrows that exception on later reads.
        /// </summary>
        private Lazy<IReadOnlyDictionary<Id<T>, T>> Cache { get; }

        private Lazy<IReadOnlyDictionary<string, Id<T>>> CodeCache { get; }

        public IdCache(Func<IEnumerable<T>> source)
        {
            this.Cache = new Lazy<IReadOnlyDictionary<Id<T>, T>>(
                () => new System.Collections.Concurrent.ConcurrentDictionary<Id<T>, T>(source().Select(o => new KeyValuePair<Id<T>, T>(o.Id, o))));

            // Fed by this class's own enumerator, so the codes cover exactly the cached objects. A
            // duplicate or null Code throws when this map is built.
            this.CodeCache = new Lazy<IReadOnlyDictionary<string, Id<T>>>(
                () => new System.Collections.Concurrent.ConcurrentDictionary<string, Id<T>>(this.Select(o => new KeyValuePair<string,Id<T>>(o.Code,o.Id))));
        }

        /// <summary>
        /// The sequence is not read now; it is read when a map is first needed.
        /// </summary>
        public IdCache(IEnumerable<T> source)
            : this(() => source)
        {

        }

        public IEnumerable<Id<T>> Ids
        {
            get
            {
                return this.Cache.Value.Keys.OrderBy(o => o);
            }
        }

        public IEnumerable<string> Codes
        {
            get
            {
                // Codes come out in the order of the Ids they map to, not in alphabetical order.
                return this.CodeCache.Value.OrderBy(o => o.Value).Select(o => o.Key);
            }
        }

        public T this[Id<T> id]
        {
            get
            {
                // An unknown Id gives default(T) rather than throwing.
                return this.Cache.Value.GetValueOrDefault(id);
            }
        }

        public Id<T> this[string code]
        {
            get
            {
                // An unknown code gives None.
                return this.CodeCache.Value.GetValueOrDefault(code);
            }
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator() => this.Cache.Value.Values.OrderBy(o => o.Id).GetEnumerator();

        System.Collections.IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<T>)this).GetEnumerator();
    }
}
