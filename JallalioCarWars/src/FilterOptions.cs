/*
 * Holds search and ignore term arrays plus two boolean filter flags, with no logic.
 */
namespace Jallalio.CarWars
{
    public class FilterOptions
    {
        public string[]? Search { get; set; }

        public string[]? Ignore { get; set; }

        public bool ExcludeIncomplete { get; set; }

        public bool IncludeCustom { get; set; }
    }
}
