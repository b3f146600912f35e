/*
 * Lazily builds and caches column definitions, each a name paired with a function that turns an
 * indexed car and its records into text; Columns() runs at most once per cache fill, names are
 * re-projected per read, and the functions are copied once into a separate array.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Services
{
    public partial class GameService : Service, IDisposable
    {
        /// <summary>
        /// Team match is by name only; returns false when no car is alive.
        /// </summary>
        bool IsSurvivingTeam(string name) => this.Game.Table.Cars.Where(o => o.Object.IsAlive).Any(o => o.Object.Player.Team.Name == name);
        IReadOnlyList<Func<IndexedValue<(Car Car, Records Records)>, string>>? ColumnDataCache
        {
            get;
            set;
        }
        IReadOnlyList<(string Name, Func<IndexedValue<(Car Car, Records Records)>, string>)>? ColumnCache { get; set; }
        IEnumerable<string> ColumnNames { get => (ColumnCache ?? (ColumnCache = Columns())).Select(o => o.Name); }
        /// <summary>
        /// Fills ColumnCache too if empty; once set, this array is kept even if ColumnCache is
        /// later replaced.
        /// </summary>
        IReadOnlyList<Func<IndexedValue<(Car Car, Records Records)>, string>> ColumnData { get => ColumnDataCache ?? (ColumnDataCache = (ColumnCache ?? (ColumnCache = Columns())).Select(o => o.Item2).ToArray()); }
    }
}
